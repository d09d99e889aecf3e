/*
 * Finds a parent window for new forms. MainWindowHandle tries the process main window handle, then
 * the first open form, then DefaultWindow. MainWindowControl starts from that handle and maps it
 * to a Control, falling back to the first open form and finally to DefaultControl. In a service
 * application (IsFormApplication false), the handle is IntPtr.Zero and the control is null. A
 * lookup that finds nothing is traced, not thrown, so callers must handle a zero handle or a null
 * control.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.TraceWrapper;

namespace Siemens.Automation.Pdm.UI.Basics.MainWindowAccess 
{
    public static class MainWindowAccess
    {
        /// <summary>
        /// Guards only s_DefaultWindow; DefaultControl is not locked.
        /// </summary>
        private static readonly Object s_DefaultWindowLock = new Object();
        private static IWin32Window s_DefaultWindow;

        private const string c_StrModuleName = "UI.MainWindowAccess";

        /// <summary>
        /// Get the Handle of the MainWindow
        /// </summary>
        public static IntPtr MainWindowHandle
        {
            get
            {
                IntPtr hMainWindow = IntPtr.Zero;
                if ( IsFormApplication )
                {
                    // Process is disposable, so it is released as soon as the handle has been
                    // read.
                    using ( Process currentProcess = Process.GetCurrentProcess() )
                    {
                        hMainWindow = currentProcess.MainWindowHandle;
                    }

                    if ( hMainWindow == IntPtr.Zero )
                    {
                        // If no top-level objects were created, the hMainWindow member is zero. For example, if auto-running
                        // applications display their user interface (UI) by means of a hook procedure instead of creating
                        // a window, an application could have no top-level windows.
                        if ( Application.OpenForms.Count > 0 )
                        {
                            var oForm = Application.OpenForms[ 0 ];
                            if ( oForm != null && oForm.IsHandleCreated )
                            {
                                // Reading Handle from a thread other than the form's UI thread is
                                // a cross-thread access. Invoke runs GetHandle on the UI thread,
                                // blocks until it returns, and returns the handle boxed as an
                                // object, hence the cast.
                                if ( oForm.InvokeRequired )
                                {
                                    var del = new DelegateGetHandle( GetHandle );
                                    hMainWindow = ( IntPtr )oForm.Invoke( del, new Object[] { oForm } );
                                }
                                else
                                {
                                    hMainWindow = oForm.Handle;
                                }
                            }
                            else
                            {
                                CTraceWrapper.TraceMessage( mEDD_Trace_Level.EDD_UI_TRACE_IMPORTANT, 
                                                            mEDD_Trace_FunctionType.EDD_UI_TRACEFLAG_DIALOGMESSBOX, 
                                                            c_StrModuleName, 
                                                            "MainWindowAccess.MainWindowHandle", 
                                                            "No Mainwindow found, the new Form will be opened elsewere!");
                            }
                        }
                        else
                        {
                            CTraceWrapper.TraceMessage( mEDD_Trace_Level.EDD_UI_TRACE_IMPORTANT,
                                                        mEDD_Trace_FunctionType.EDD_UI_TRACEFLAG_DIALOGMESSBOX, 
                                                        c_StrModuleName,
                                                        "MainWindowAccess.MainWindowHandle",
                                                        "No Mainwindow found, the new Form will be opened elsewere!");
                        }
                    }

                    // if still no handle of the main window could be found, take the handle of the default window
                    if ( hMainWindow == IntPtr.Zero )
                    {
                        // This also covers an open form whose Handle came back zero. DefaultWindow
                        // may still be null, and then the result stays IntPtr.Zero.
                        IWin32Window iwMainWindow = DefaultWindow;
                        hMainWindow = ( iwMainWindow != null ) ? iwMainWindow.Handle : IntPtr.Zero;
                    }
                }
                return hMainWindow;
            }
        }

        /// <summary>
        /// Get the Control of the Mainwindow
        /// </summary>
        public static Control MainWindowControl
        {
            get
            {
                Control mainWindow = null;
                if ( IsFormApplication )
                {
                    // MainWindowHandle already falls back to the first open form and to
                    // DefaultWindow, so zero here means every source failed.
                    IntPtr hMainWindow = MainWindowHandle;

                    if ( hMainWindow != IntPtr.Zero )
                    {
                        // First try the classic approach              
                        mainWindow = Control.FromHandle( hMainWindow );
                        // Control.FromHandle returns null when the handle does not belong to a
                        // Windows Forms control in this process, for example a native main window.
                        if ( null == mainWindow )
                        {
                            // When control was not found, use the first open form
                            if ( Application.OpenForms.Count > 0 )
                            {
                                var oForm = Application.OpenForms[ 0 ];
                                if ( oForm != null && oForm.IsHandleCreated )
                                {
                                    mainWindow = oForm;
                                }
                                else
                                {
                                    CTraceWrapper.TraceMessage( mEDD_Trace_Level.EDD_UI_TRACE_IMPORTANT, 
                                                                mEDD_Trace_FunctionType.EDD_UI_TRACEFLAG_DIALOGMESSBOX, 
                                                                c_StrModuleName, 
                                                                "MainWindowAccess.MainWindowHandle", 
                                                                "No Mainwindow found, the new Form will be opened elsewere!" );
                                }
                            }
                        }
                    }
                    else
                    {
                        CTraceWrapper.TraceMessage( mEDD_Trace_Level.EDD_UI_TRACE_IMPORTANT, 
                                                    mEDD_Trace_FunctionType.EDD_UI_TRACEFLAG_DIALOGMESSBOX, 
                                                    c_StrModuleName,
                                                    "MainWindowAccess.MainWindowHandle", 
                                                    "No Mainwindow found, the new Form will be opened elsewere!" );
                    }
                }
                // DefaultControl is the final fallback of a form application and may itself be null.
                return mainWindow ?? ( IsFormApplication ? DefaultControl : null );
            }
        }

        /// <summary>
        /// Gets or sets the default parent window to use when the application framework does not know 
        /// by itself what shall be the parent windows for the various controls of the application.
        /// </summary>
        public static IWin32Window DefaultWindow 
        { 
            get
            {
                lock( s_DefaultWindowLock )
                {
                    // A stored window is hidden in service mode: the getter returns null even
                    // after a set.
                    return IsFormApplication ? s_DefaultWindow : null;
                }
            }
            
            set
            {               
                lock( s_DefaultWindowLock )
                {
                    // Null assignments are ignored, so once a window has been set it cannot be
                    // cleared, only replaced.
                    if ( value != null )
                    {
                        s_DefaultWindow = value;
                    }
                }
            }
        }

        /// <summary>
        /// A plain property with no lock and no check of the application type; MainWindowControl
        /// applies the service-mode filter itself.
        /// </summary>
        public static Control DefaultControl { get; set; }

        /// <summary>
        /// Control.Invoke takes an untyped Delegate; this type lets GetHandle be passed to it with
        /// the form as its one argument.
        /// </summary>
        private delegate IntPtr DelegateGetHandle( Form form );

        private static IntPtr GetHandle( Form form )
        {
            return form.Handle;
        }

        private static bool IsFormApplication
        {
            // This is read from the AppConfiguration singleton on every access. Every application
            // type other than SERVICE counts as a form application.
            get { return AppConfiguration.GetInstance().ApplicationType != ApplicationType.SERVICE; }
        }
    }
}
