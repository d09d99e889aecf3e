namespace Siemens.Automation.Pdm.UI.Factory
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Security;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using Siemens.Automation.Edd.Base.EddOMApiWrapper;
    using Siemens.Automation.Edd.Base.TraceWrapper;
    using Siemens.Automation.Pdm.Common.EddAccess.Items;
    using Siemens.Automation.Pdm.Common.EddAccess.ResourceService;
    using Siemens.Automation.Pdm.Common.UiCore;
    using Siemens.Automation.Pdm.FrameApplication;
    using Siemens.Automation.Pdm.Interfaces;
    using Siemens.Automation.Pdm.Interfaces.Forms;
    using Siemens.Automation.Pdm.Interfaces.MessageLog;
    using Siemens.Automation.Pdm.Interfaces.Platform;
    using Siemens.Automation.Pdm.UI.ApplicationFrame;
    using Siemens.Automation.Pdm.UI.ApplicationViews;
    using Siemens.Automation.Pdm.UI.Basics;
    using Siemens.Automation.Pdm.UI.Basics.MainWindowAccess;
    using Siemens.Automation.Pdm.UI.ControlAdapter;
    using Siemens.Automation.Pdm.UI.ProgressDialog;
    using Siemens.Automation.Pdm.UI.SubControls;
    using Siemens.Automation.Pdm.UI.UserActionManager;
    using FormActionType = Siemens.Automation.Pdm.UI.Factory.FormAction;
    using IView = Siemens.Automation.Pdm.UI.ApplicationViews.IView;

    #endregion Namespaces

    /// <summary>
    ///     The UIFactory is a concret factory as a singleton for creating instances for the ui representation.
    /// </summary>
    public class UIFactory : IUIFactory, IUIPackage
    {
        /// <summary>
        ///     This is the name of the current module to handle trace handling in better way.
        /// </summary>
        private const string c_StrModuleName = "UI.Factory";

        /// <summary>
        ///     This is a syncroot object for thread safety.
        /// </summary>
        private static readonly object s_SyncRoot = new object();

        /// <summary>
        ///     This is the current instance of the singleton factory.
        /// </summary>
        private static volatile IUIFactory s_Factory;

        /// <summary>
        ///     This is a syncroot object for thread safety.
        /// </summary>
        private static readonly object s_LockAssemblyLoad = new object();

        /// <summary>
        ///     This is a syncroot object for thread safety.
        /// </summary>
        private static readonly object s_LockFactoryCache = new object();

        /// <summary>
        ///     This is a dictionary of packages currently holded in memory. This cache holded until the application finalized.
        /// </summary>
        private static volatile IDictionary<string, Assembly> s_LoadedAssemblies;

        /// <summary>
        ///     This is a factory with functionality for ui packages.
        /// </summary>
        private static volatile IDictionary<string, IUIPackage> s_UIPackageFactoryCache;

        /// <summary>
        /// The delegate passed to the native progress registration is kept in this field so the
        /// garbage collector cannot reclaim it while native code still holds the callback pointer.
        /// If it were only a local, the native side could call into a collected delegate.
        /// </summary>
        private DLG_ProgressNotify m_DlgProgressNotify;
        /// <summary>
        /// This field keeps the communication progress callback alive for as long as it is
        /// registered natively, for the same reason as the progress delegate above.
        /// </summary>
        private DLG_CommunicationProgressNotify m_DlgCommunicationProgressNotify;

        /// <summary>
        ///     A list of registered global ui packages which are used from the factory in order first in first out.
        /// </summary>
        private IDictionary<string, IUIPackage> m_GlobalUIPackages;

        /// <summary>
        ///     This lock object is responsible for a thread save registration.
        /// </summary>
        private readonly object m_LockGlobalList;

        /// <summary>
        ///     This event is raised when a form or dialog is created or closed by the factory.
        /// </summary>
        public event FormEventHandler FormAction;

        /// <summary>
        ///     Constructor is private because of singleton pattern.
        /// </summary>
        private UIFactory()
        {
            // The package list and its lock are created before anything else in the constructor.
            // The native registrations that follow may call back into this instance.
            m_GlobalUIPackages = new Dictionary<string, IUIPackage>();
            m_LockGlobalList = new object();
            // Both native progress callbacks are registered during construction. This means the
            // first GetInstance call connects native progress reporting to the progress dialog
            // handler.
            RegisterProgressNotify();
            RegisterCommunicationProgressNotify();

            //register culture
            object languageSetting = null;
            // The interface language is read from the platform setting "GUI_Language". If the
            // setting returns null, SetThreadCulture leaves every culture unchanged.
            CEddOMApiWrapper.EDD_GetSettingsAttribute("GUI_Language", ref languageSetting);
            SetThreadCulture(languageSetting);
            // This flag is set only after SetThreadCulture has returned. Code that checks it
            // therefore sees the configured culture, or the en-us fallback, already applied.
            SystemInformationHelper.ThreadCultureInitalized = true;

            // System information is traced once the culture is in place. The argument is false
            // here and true in OnLanguageChanged, so the trace can tell startup apart from a later
            // language change.
            SystemInformationHelper.TraceSystemInformation(false);

            //register change settings attribute
            CEddOMApiWrapper.EDD_RegisterChangeSettingsAttributeNotify(OnLanguageChanged, "GUI_Language");
        }

        #region Methods

        /// <summary>
        ///     This is a singleton factory that instatiate the singleton instance.
        /// </summary>
        /// <returns> This is the single instance of the factory. </returns>
        public static IUIFactory GetInstance()
        {
            // Double-checked locking. The first test avoids taking the lock on every call, and the
            // second test inside the lock stops two threads from each constructing a factory.
            // s_Factory is volatile, so a thread outside the lock never sees a half-published
            // reference.
            if (s_Factory == null)
            {
                lock (s_SyncRoot)
                {
                    if (s_Factory == null)
                    {
                        // The constructor runs inside the lock, so its native registrations and
                        // culture setup happen exactly once per process.
                        s_Factory = new UIFactory();
                    }
                }
            }

            // The assembly cache is created after the factory, not in the constructor. The
            // constructor never touches it, but GetUIPackageFactory requires it to be non-null.
            // Every path to registration goes through GetInstance, which guarantees this.
            if (s_LoadedAssemblies == null)
            {
                lock (s_LockAssemblyLoad)
                {
                    if (s_LoadedAssemblies == null)
                    {
                        // This cache maps the plain assembly file name to the loaded Assembly. It
                        // lives for the whole process and nothing in this class removes entries
                        // from it.
                        s_LoadedAssemblies = new Dictionary<string, Assembly>();
                    }
                }
            }

            // The package-instance cache is keyed by BuildAssemblyID. It is shared by all callers
            // and, like the assembly cache, is only ever added to.
            if (s_UIPackageFactoryCache == null)
            {
                lock (s_LockFactoryCache)
                {
                    if (s_UIPackageFactoryCache == null)
                    {
                        s_UIPackageFactoryCache = new Dictionary<string, IUIPackage>();
                    }
                }
            }

            // The same instance is returned on every call, whichever thread triggered its
            // creation.
            return s_Factory;
        }

        /// <summary>
        ///     This method is responsible for the management registration of a native callback for progress notify.
        /// </summary>
        internal void RegisterProgressNotify()
        {
            // create dll load callback
            m_DlgProgressNotify = OnProgressNotify;
            // The native side is given m_DlgProgressNotify, the field, not the method group. This
            // is the same reference that UnregisterProgressNotify later passes back.
            CEddOMApiWrapper.EDD_RegisterProgressNotify(m_DlgProgressNotify);
        }

        /// <summary>
        ///     This method is responsible for the management registration of a native callback for communication progress
        ///     notify.
        /// </summary>
        internal void RegisterCommunicationProgressNotify()
        {
            // create dll load callback
            m_DlgCommunicationProgressNotify = OnCommunicationProgressNotify;
            // The field is passed here, not a fresh delegate, so the unregister call can hand back
            // the same instance.
            CEddOMApiWrapper.EDD_RegisterCommunicationProgressNotify(m_DlgCommunicationProgressNotify);
        }

        /// <summary>
        ///     This method is responsible for the management unregistration of a native callback for progress notify.
        /// </summary>
        internal void UnregisterProgressNotify()
        {
            // remove dll load callback
            CEddOMApiWrapper.EDD_UnregisterProgressNotify(m_DlgProgressNotify);
        }

        /// <summary>
        ///     This method is responsible for the management unregistration of a native callback for communication progress
        ///     notify.
        /// </summary>
        internal void UnregisterCommunicationProgressNotify()
        {
            // remove dll load callback
            CEddOMApiWrapper.EDD_UnregisterCommunicationProgressNotify(m_DlgCommunicationProgressNotify);
        }

        /// <summary>
        ///     This method checks, if there exists enough UI packages for procedding.
        /// </summary>
        private void CheckFactoryConfiguration()
        {
            // Every creation and display method starts with this check, so an unconfigured factory
            // fails with a clear message instead of silently returning null. After
            // UnregisterUIPackages the list is null, not empty.
            if (m_GlobalUIPackages.Count == 0)
            {
                throw new InvalidOperationException(
                    "No UI Package registered! For using the UIFactory at least one UIPackage is requiered!");
            }
        }

        /// <summary>
        ///     This method is the event handler for the indication retrieving the languagae changed from the platform.
        /// </summary>
        /// <param name="identifier"> This is the identifier, in this case the language identifier string. </param>
        /// <param name="value"> This is the value, in this the new language identifier. </param>
        private void OnLanguageChanged(string identifier, object value)
        {
            // This is called by the platform whenever "GUI_Language" changes. The new culture is
            // applied on whatever thread raises the notification, and through the static
            // CultureInfo defaults for threads created afterwards.
            this.SetThreadCulture(value);
            SystemInformationHelper.TraceSystemInformation(true);
        }

        /// <summary>
        ///     This method sets the culture of the current thread and the application from the passed language identifier.
        /// </summary>
        /// <param name="value"> This is the language identifier. </param>
        public void SetThreadCulture(object value)
        {
            if (value != null)
            {
                try
                {
                    // The identifier is split at '-' to choose between using it as is and
                    // rebuilding it from the language part. For example, "de-DE" splits into 2
                    // parts and is used directly, while "en" splits into 1 part and is rebuilt.
                    string[] culture = value.ToString().Split('-');
                    // Two-part identifiers are taken unchanged, except Chinese. "zh-CN" or "zh-TW"
                    // always goes to the rebuild branch and ends up as "zh-CN" for formatting and
                    // "zh-CHS" for the interface.
                    if (culture.Length == 2 && culture[0] != "zh") //no conversion for chinese
                    {
                        //normal culture to be used
                        var cultureInfo = new CultureInfo(value.ToString(), false);
                        // The same culture is written to the current thread, the Windows Forms
                        // application, the CultureInfo current properties and the thread defaults.
                        // New threads and WinForms input handling then all agree with the calling
                        // thread.
                        Thread.CurrentThread.CurrentCulture = cultureInfo;
                        Thread.CurrentThread.CurrentUICulture = cultureInfo;
                        Application.CurrentCulture = cultureInfo;
                        CultureInfo.CurrentCulture = cultureInfo;
                        CultureInfo.CurrentUICulture = cultureInfo;
                        CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
                        CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
                        // CurrentCulture exposes the culture that was just applied, so other code
                        // can read the active language without asking the thread.
                        this.CurrentCulture = cultureInfo;
                    }
                    else if (culture.Length > 0)
                    {
                        //sub region convert to correct format
                        var lang = culture[0];

                        // Both parts start as the bare language, so an unlisted language doubles
                        // itself. For example, "fr" becomes "fr-fr", and "de-DE-x", a three-part
                        // value, becomes "de-de".
                        string cultureCorrect = lang;
                        string cultureUICorrect = lang;

                        //use us for english
                        switch (lang)
                        {
                            // English is always rebuilt as "en-us", whatever region was supplied.
                            case "en":
                                cultureCorrect = "us";
                                cultureUICorrect = "us";
                                break;
                            // Chinese uses two different cultures: "zh-CN" for number and date
                            // formatting and "zh-CHS" for resource lookup.
                            case "zh":
                                cultureUICorrect = "CHS";
                                cultureCorrect = "CN";
                                break;
                            // Japanese is rebuilt as "ja-JP" for both formatting and interface.
                            case "ja":
                                cultureCorrect = "JP";
                                cultureUICorrect = "JP";
                                break;
                            default:
                                break;
                        }

                        // Both cultures are created with useUserOverride set to false. Formatting
                        // then follows the culture definition and ignores the user's regional
                        // overrides in Windows.
                        var cultureInfo = new CultureInfo(string.Format("{0}-{1}", lang, cultureCorrect), false);
                        var cultureUIInfo = new CultureInfo(string.Format("{0}-{1}", lang, cultureUICorrect), false);

                        // The interface culture is set before the formatting culture. Each pair is
                        // independent, so the order does not change the result.
                        Thread.CurrentThread.CurrentUICulture = cultureUIInfo;

                        Thread.CurrentThread.CurrentCulture = cultureInfo;
                        Application.CurrentCulture = cultureInfo;
                        CultureInfo.CurrentCulture = cultureInfo;
                        CultureInfo.CurrentUICulture = cultureUIInfo;
                        CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
                        CultureInfo.DefaultThreadCurrentUICulture = cultureUIInfo;
                        // In this branch the property reports the interface culture, not the
                        // formatting one. For Chinese that is "zh-CHS", not "zh-CN".
                        this.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
                    }
                }
                catch (Exception exc) when (exc is InvalidOperationException || exc is ArgumentException)
                {
                    // A culture that cannot be applied, or a name the system does not know
                    // (CultureNotFoundException is an ArgumentException), leads to the en-us
                    // fallback. Any other exception propagates out of SetThreadCulture, and from
                    // there to the constructor or the platform notification.
                    CTraceWrapper.TraceMessage(
                        mEDD_Trace_Level.EDD_TRACE_WARNING,
                        mEDD_Trace_FunctionType.EDD_TRACE_FUNCTIONTYPE_INTERNAL,
                        c_StrModuleName,
                        "UIFactory.SetThreadCulture",
                        "The given culture {0} couldn't be set",
                        value);

                    CTraceWrapper.TraceMessage(
                        mEDD_Trace_Level.EDD_TRACE_WARNING,
                        mEDD_Trace_FunctionType.EDD_TRACE_FUNCTIONTYPE_INTERNAL,
                        c_StrModuleName,
                        "UIFactory.SetThreadCulture",
                        "As fallback 'en-us' was set instead");

                    // Startup with en-us
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-us", false);
                    // Each target gets its own en-us instance, built with useUserOverride false,
                    // so the fallback matches the non-override behaviour of the normal path.
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("en-us", false);
                    Application.CurrentCulture = new CultureInfo("en-us", false);
                    CultureInfo.CurrentCulture = new CultureInfo("en-us", false);
                    CultureInfo.CurrentUICulture = new CultureInfo("en-us", false);
                    CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-us", false);
                    CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-us", false);
                    this.CurrentCulture = new CultureInfo("en-us", false);
                }
            }
        }

        /// <summary>
        ///     This function is the event handler for the indication retrieving the communication progress state from the
        ///     platform.
        /// </summary>
        /// <param name="hEddObject">
        ///     <see cref="mEDD_OBJECT_HANDLE" />  This is the native object handle of the underlying object information from the
        ///     platform.
        /// </param>
        /// <param name="nTotalSteps"> This is the number of total steps, which will be performed from the native layer. </param>
        /// <param name="nPerformedSteps"> This is the number of total steps, which were performed from the native layer. </param>
        /// <param name="commState">
        ///     <see cref="mEDD_COMMUNICATIONSTATE" /> This is an flag containing the information about the
        ///     state  of a communication process performed in the native layer. The flag can also be a combination of several
        ///     flags.
        /// </param>
        /// <param name="nRetries">
        ///     This is the retry counter indicating how often the communication operation was retried (if
        ///     activated). Default »ERRABORT«
        /// </param>
        /// <param name="progressState">
        ///     <see cref="mEDD_PROGRESSSTATE" />  This is a feedback from the UI if the progress shoud be
        ///     continued or should  be aborted.
        /// </param>
        private static void OnCommunicationProgressNotify(uint hEddObject, int nTotalSteps, int nPerformedSteps,
            mEDD_COMMUNICATIONSTATE commState, int nRetries, ref mEDD_PROGRESSSTATE progressState)
        {
            // itemName stays empty on every path. Communication progress is shown without an item
            // name, unlike OnProgressNotify, which looks the name up.
            var itemName = string.Empty;

            //workaround to get localized string
            var message = string.Empty;

            // The dialog text depends only on the direction of the transfer. Perform and verify
            // map to the same text, and every other state falls to the generic progress string.
            switch (commState)
            {
                // Both download states show the "write to device" text from the system dictionary.
                case mEDD_COMMUNICATIONSTATE.EDD_COMMUNICATIONSTATE_PERFORM_DOWNLOAD:
                case mEDD_COMMUNICATIONSTATE.EDD_COMMUNICATIONSTATE_VERIFY_DOWNLOAD:
                    //write to device
                    message =
                        ResourceService.GetInstance()
                            .GetSystemDictionaryString("pdm_progress_write_to_device");
                    break;

                // Both upload states show the "load from device" text.
                case mEDD_COMMUNICATIONSTATE.EDD_COMMUNICATIONSTATE_PERFORM_UPLOAD:
                case mEDD_COMMUNICATIONSTATE.EDD_COMMUNICATIONSTATE_VERIFY_UPLOAD:
                    //read from device
                    message =
                        ResourceService.GetInstance()
                            .GetSystemDictionaryString("pdm_progress_load_from_device");
                    break;

                // Any other communication state, including combined flag values that match no
                // single case, shows the generic progress text.
                default:
                    //regular progress
                    message =
                        ResourceService.GetInstance().GetSystemDictionaryString("pdm_progress");
                    break;
            }

            //handle over to progress dialog
            progressState = (mEDD_PROGRESSSTATE)ProgressDialogHandler.GetInstance()
                .ShowProgress(itemName, message, nTotalSteps, nPerformedSteps, hEddObject);
        }

        /// <summary>
        ///     This function is the event handler for the indication signalling a progress state from the platform.
        /// </summary>
        /// <param name="hEddObject">
        ///     <see cref="mEDD_OBJECT_HANDLE" />  This is the native object handle of the underlying item information from the
        ///     platform.
        /// </param>
        /// <param name="nTotalSteps"> This is the number of total steps, which will be performed from the native layer. </param>
        /// <param name="nPerformedSteps"> This is the number of total steps, which were performed from the native layer. </param>
        /// <param name="message"> This is an additional message. Default "" </param>
        /// <param name="progressState">
        ///     mEDD_PROGRESSSTATE This is a feedback from the UI if the progress shoud be continued or
        ///     should be aborted.
        /// </param>
        private static void OnProgressNotify(UInt32 hEddObject, int nTotalSteps, int nPerformedSteps, string message,
            ref mEDD_PROGRESSSTATE progressState)
        {
            // The item name comes from the native "EDD_ObjectName" attribute. If the attribute
            // comes back null, Convert.ToString gives an empty string, so the dialog still gets a
            // non-null name.
            object attribute = null;
            CEddOMApiWrapper.EDD_GetAttribute(hEddObject, "EDD_ObjectName", ref attribute);
            var itemName = Convert.ToString(attribute);

            //handle over to progress dialog
            progressState = (mEDD_PROGRESSSTATE)ProgressDialogHandler.GetInstance()
                .ShowProgress(itemName, message, nTotalSteps, nPerformedSteps, hEddObject);
        }

        /// <summary>
        ///     This method is responsible for regstration a ui package, which is used from the ui factory.
        /// </summary>
        /// <param name="assemblyName"> This is the assembly name from the package which provides the package factory. </param>
        /// <param name="fullFactoryName"> This is the full qualified factory name to be instatiated from that package. </param>
        /// <param name="assemblyVersion"> This is the version requiered by the loaded package. </param>
        /// <returns> This indicates if the package could be registered, true, or not, false. </returns>
        public bool RegisterUIPackage(string assemblyName, string fullFactoryName, string assemblyVersion)
        {
            // An empty name is rejected just like null, and both cases throw
            // ArgumentNullException.
            if (string.IsNullOrEmpty(assemblyName))
            {
                throw new ArgumentNullException("assemblyName");
            }

            if (string.IsNullOrEmpty(fullFactoryName))
            {
                throw new ArgumentNullException("fullFactoryName");
            }

            // The package info is built with a null version. The registration key therefore has no
            // version part, and no version check is made when the assembly is loaded.
            IUIPackageInfo packageInfo = new UIPackageInfo(
                assemblyName,
                fullFactoryName,
                null);

            // The method returns true only when this call actually added the package. A duplicate
            // key or a package that could not be created both give false.
            var registerSuccessed = false;
            var assemblyId = BuildAssemblyID(packageInfo);
            // This first Contains check runs without the lock, as a fast path. The check is
            // repeated inside the lock before adding, so two threads cannot both insert the same
            // key.
            if (!m_GlobalUIPackages.Keys.Contains(assemblyId))
            {
                // pr: thread save works OK
                lock (m_LockGlobalList)
                {
                    if (!m_GlobalUIPackages.Keys.Contains(assemblyId))
                    {
                        // GetUIPackageFactory may load an assembly and create an instance while
                        // m_LockGlobalList is held. It also takes the static cache locks, always
                        // after this one.
                        var factoryPackage = GetUIPackageFactory(packageInfo);
                        if (factoryPackage != null)
                        {
                            // Packages are stored in the order they were registered. Every
                            // dispatch method iterates this dictionary and stops at the first
                            // package that gives a result.
                            m_GlobalUIPackages.Add(assemblyId, factoryPackage);
                            registerSuccessed = true;
                        }
                    }
                }
            }
            // A file that does not exist returns false rather than throwing. Load and creation
            // exceptions from GetUIPackageFactory propagate to the caller.
            return registerSuccessed;
        }

        /// <summary>
        ///     This method is responsible for regstration a ui package, which is used from the ui factory.
        /// </summary>
        /// <param name="packageInfo"> This is the package information for registration the ui package. </param>
        /// <exception cref="InvalidOperationException"> Is thrown if the passed package info is incorrect. </exception>
        /// <returns> This is the used assembly, because it was already registered. </returns>
        [Obsolete("This registerfunction is obsolete and will be removed soon!")]
        public IUIPackage RegisterUIPackage(IUIPackageInfo packageInfo)
        {
            // Unlike the string overload, empty names in the info object cause
            // InvalidOperationException, not ArgumentNullException.
            if (packageInfo == null)
            {
                throw new ArgumentNullException("packageInfo");
            }

            if (string.IsNullOrEmpty(packageInfo.AssemblyName))
            {
                throw new InvalidOperationException("packageInfo.AssemblyName");
            }

            if (string.IsNullOrEmpty(packageInfo.FullFactoryName))
            {
                throw new InvalidOperationException("packageInfo.FullFactoryName");
            }

            // The method returns null both when the key is already registered and when the package
            // could not be created, so callers cannot tell the two apart.
            IUIPackage factoryPackage = null;

            // The key includes AssemblyVersion when the info carries one. The same assembly and
            // factory can therefore be registered once per version.
            var assemblyId = BuildAssemblyID(packageInfo);
            if (!m_GlobalUIPackages.Keys.Contains(assemblyId))
            {
                // pr: thread save works OK
                lock (m_LockGlobalList)
                {
                    if (!m_GlobalUIPackages.Keys.Contains(assemblyId))
                    {
                        factoryPackage = GetUIPackageFactory(packageInfo);
                        if (factoryPackage != null)
                        {
                            m_GlobalUIPackages.Add(assemblyId, factoryPackage);
                        }
                    }
                }
            }

            // On success, this is the instance that was just stored in the global list.
            return factoryPackage;
        }

        /// <summary>
        ///     This method is responsible for regstration a ui package, which is used from the ui factory.
        /// </summary>
        /// <param name="packageInfo"> This is the package information for registration the ui package. </param>
        /// <returns> This is the used assembly, because it was already registered. </returns>
        /// <exception cref="InvalidOperationException"> Is thrown if the passed package info is incorrect. </exception>
        [Obsolete("This unregisterfunction is obsolete and will be removed soon!")]
        public bool UnregisterUIPackage(IUIPackageInfo packageInfo)
        {
            // The removal key is built the same way as the registration key. The version in
            // packageInfo must match the one used at registration, or nothing is removed.
            if (packageInfo == null)
            {
                throw new ArgumentNullException("packageInfo");
            }

            var unregisterSuccessed = false;
            var assemblyId = BuildAssemblyID(packageInfo);
            if (m_GlobalUIPackages.Keys.Contains(assemblyId))
            {
                // pr: thread save works OK
                lock (m_LockGlobalList)
                {
                    // The key is checked again under the lock, because another thread may have
                    // removed it since the unlocked test.
                    if (m_GlobalUIPackages.Keys.Contains(assemblyId))
                    {
                        // Only the per-instance list is changed. The static package and assembly
                        // caches still hold the instance, so registering it again reuses the
                        // cached object.
                        m_GlobalUIPackages.Remove(assemblyId);
                        unregisterSuccessed = true;
                    }
                }
            }

            return unregisterSuccessed;
        }

        /// <summary>
        ///     This method is responsible for deregstration a ui package, which is used from the ui factory.
        /// </summary>
        /// <returns> This is the used assembly, because it was already registered. </returns>
        public bool UnregisterUIPackages()
        {
            // This returns true only for the call that actually cleared the list. A second call
            // finds the list null and returns false.
            var unregisterSuccessed = false;
            if (m_GlobalUIPackages != null)
            {
                // pr: thread save works OK
                lock (m_LockGlobalList)
                {
                    if (m_GlobalUIPackages != null)
                    {
                        // The dictionary is cleared before the reference is dropped, so any code
                        // that still holds it from the GlobalUIPackages property sees it empty.
                        m_GlobalUIPackages.Clear();
                        // From this point the list is null. CheckFactoryConfiguration and the
                        // Register methods dereference it, so this instance cannot be used again
                        // after this call.
                        m_GlobalUIPackages = null;
                        unregisterSuccessed = true;
                    }
                }
            }
            return unregisterSuccessed;
        }

        public IDictionary<string, IUIPackage> GlobalUIPackages
        {
            // The live dictionary is returned, not a copy. Changes made through it bypass
            // m_LockGlobalList.
            get { return m_GlobalUIPackages; }
        }
        #endregion Methods

        #region

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(string caption, string text)
        {
            // All overloads without an owner pass null, and the full overload then resolves the
            // owner from the main window. A null detail text means none is shown.
            return ShowMessageBox(caption, text, null, MessageBoxIcon.None);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="owner"> This is an owner object for the MessageBox. </param>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(IWin32Window owner, string caption, string text)
        {
            return ShowMessageBox(owner, caption, text, null, MessageBoxIcon.None);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="buttons"> This is the display buttons of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(string caption, string text, MessageBoxButtons buttons)
        {
            // Overloads that name buttons but no default button use Button1.
            return ShowMessageBox(caption, text, null, buttons, MessageBoxDefaultButton.Button1, MessageBoxIcon.None);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="owner"> This is an owner object for the MessageBox. </param>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="buttons"> This is the display buttons of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(IWin32Window owner, string caption, string text, MessageBoxButtons buttons)
        {
            return ShowMessageBox(
                owner,
                caption,
                text,
                null,
                buttons,
                MessageBoxDefaultButton.Button1,
                MessageBoxIcon.None);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="buttons"> This is the display buttons of the MessageBox. </param>
        /// <param name="defaultButton"> This indicates the MessageBoxDefaultButton! </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(string caption, string text, MessageBoxButtons buttons,
            MessageBoxDefaultButton defaultButton)
        {
            return ShowMessageBox(caption, text, null, buttons, defaultButton, MessageBoxIcon.None);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="owner"> This is an owner object for the MessageBox. </param>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="buttons"> This is the display buttons of the MessageBox. </param>
        /// <param name="defaultButton"> This indicates the MessageBoxDefaultButton! </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(IWin32Window owner, string caption, string text, MessageBoxButtons buttons,
            MessageBoxDefaultButton defaultButton)
        {
            return ShowMessageBox(owner, caption, text, null, buttons, defaultButton, MessageBoxIcon.None);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="detailedText"> This is the detailed text of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(string caption, string text, string detailedText)
        {
            return ShowMessageBox(caption, text, detailedText, MessageBoxIcon.None);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="owner"> This is an owner object for the MessageBox. </param>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="detailedText"> This is the detailed text of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(IWin32Window owner, string caption, string text, string detailedText)
        {
            return ShowMessageBox(owner, caption, text, detailedText, MessageBoxIcon.None);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="detailedText"> This is the detailed text of the MessageBox. </param>
        /// <param name="buttons"> This indicates the MessageBoxButtons. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(string caption, string text, string detailedText, MessageBoxButtons buttons)
        {
            return ShowMessageBox(
                caption,
                text,
                detailedText,
                buttons,
                MessageBoxDefaultButton.Button1,
                MessageBoxIcon.None);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="owner"> This is an owner object for the MessageBox. </param>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="detailedText"> This is the detailed text of the MessageBox. </param>
        /// <param name="buttons"> This indicates the MessageBoxButtons. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(IWin32Window owner, string caption, string text, string detailedText,
            MessageBoxButtons buttons)
        {
            return ShowMessageBox(
                owner,
                caption,
                text,
                detailedText,
                buttons,
                MessageBoxDefaultButton.Button1,
                MessageBoxIcon.None);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="detailedText"> This is the detailed text of the MessageBox. </param>
        /// <param name="buttons"> This is the MessageBoxButtons. </param>
        /// <param name="defaultButton"> This indicates the MessageBoxDefaultButton! </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(string caption, string text, string detailedText, MessageBoxButtons buttons,
            MessageBoxDefaultButton defaultButton)
        {
            return ShowMessageBox(caption, text, detailedText, buttons, defaultButton, MessageBoxIcon.None);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="owner"> This is an owner object for the MessageBox. </param>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="detailedText"> This is the detailed text of the MessageBox. </param>
        /// <param name="buttons"> This is the display buttons of the MessageBox. </param>
        /// <param name="defaultButton"> This indicates the MessageBoxDefaultButton! </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(IWin32Window owner, string caption, string text, string detailedText,
            MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            return ShowMessageBox(owner, caption, text, detailedText, buttons, defaultButton, MessageBoxIcon.None);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="icon"> This is the display icon of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(string caption, string text, MessageBoxIcon icon)
        {
            return ShowMessageBox(caption, text, null, icon);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="owner"> This is an owner object for the MessageBox. </param>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="icon"> This is the display icon of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(IWin32Window owner, string caption, string text, MessageBoxIcon icon)
        {
            return ShowMessageBox(owner, caption, text, null, icon);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="buttons"> This is the MessageBoxButtons! </param>
        /// <param name="icon"> This is the display icon of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(string caption, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowMessageBox(caption, text, null, buttons, MessageBoxDefaultButton.Button1, icon);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="owner"> This is an owner object for the MessageBox. </param>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="buttons"> This is the MessageBoxButtons! </param>
        /// <param name="icon"> This is the display icon of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(IWin32Window owner, string caption, string text, MessageBoxButtons buttons,
            MessageBoxIcon icon)
        {
            return ShowMessageBox(owner, caption, text, null, buttons, MessageBoxDefaultButton.Button1, icon);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="buttons"> This is the MessageBoxButtons! </param>
        /// <param name="defaultButton"> This indicates the MessageBoxDefaultButton! </param>
        /// <param name="icon"> This is the display icon of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(string caption, string text, MessageBoxButtons buttons,
            MessageBoxDefaultButton defaultButton, MessageBoxIcon icon)
        {
            return ShowMessageBox(caption, text, null, buttons, defaultButton, icon);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="owner"> This is an owner object for the MessageBox. </param>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="buttons"> This is the MessageBoxButtons! </param>
        /// <param name="defaultButton"> This indicates the MessageBoxDefaultButton! </param>
        /// <param name="icon"> This is the display icon of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(IWin32Window owner, string caption, string text, MessageBoxButtons buttons,
            MessageBoxDefaultButton defaultButton, MessageBoxIcon icon)
        {
            return ShowMessageBox(owner, caption, text, null, buttons, defaultButton, icon);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="detailedText"> This is the detailed text of the MessageBox. </param>
        /// <param name="icon"> This is the display icon of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(string caption, string text, string detailedText, MessageBoxIcon icon)
        {
            // Overloads without buttons show OK only, with Button1 as the default.
            return ShowMessageBox(
                caption,
                text,
                detailedText,
                MessageBoxButtons.OK,
                MessageBoxDefaultButton.Button1,
                icon);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="owner"> This is an owner object for the MessageBox. </param>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="detailedText"> This is the detailed text of the MessageBox. </param>
        /// <param name="icon"> This is the display icon of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(IWin32Window owner, string caption, string text, string detailedText,
            MessageBoxIcon icon)
        {
            return ShowMessageBox(
                owner,
                caption,
                text,
                detailedText,
                MessageBoxButtons.OK,
                MessageBoxDefaultButton.Button1,
                icon);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="detailedText"> This is the detailed text of the MessageBox. </param>
        /// <param name="buttons"> This is the MessageBoxButtons. </param>
        /// <param name="icon"> This is the display icon of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(string caption, string text, string detailedText, MessageBoxButtons buttons,
            MessageBoxIcon icon)
        {
            return ShowMessageBox(caption, text, detailedText, buttons, MessageBoxDefaultButton.Button1, icon);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="owner"> This is an owner object for the MessageBox. </param>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="detailedText"> This is the detailed text of the MessageBox. </param>
        /// <param name="buttons"> This is the MessageBoxButtons. </param>
        /// <param name="icon"> This is the display icon of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(IWin32Window owner, string caption, string text, string detailedText,
            MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowMessageBox(
                owner,
                caption,
                text,
                detailedText,
                buttons,
                MessageBoxDefaultButton.Button1,
                icon);
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="detailedText"> This is the detailed text of the MessageBox. </param>
        /// <param name="buttons"> This is the MessageBoxButtons! </param>
        /// <param name="defaultButton"> This indicates the MessageBoxDefaultButton! </param>
        /// <param name="icon"> This is the display icon of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(string caption, string text, string detailedText, MessageBoxButtons buttons,
            MessageBoxDefaultButton defaultButton, MessageBoxIcon icon)
        {
            // This is the only caller-facing path without an owner. It forwards null, so the full
            // overload decides which thread and window the box uses.
            return ShowMessageBox(
                null,
                caption,
                text,
                detailedText,
                buttons,
                defaultButton,
                icon);
        }

        /// <summary>
        ///     Returns a new instance of IFormAdapter with the specified window title
        /// </summary>
        /// <param name="eddItem"> EddItem of the parameter form. </param>
        /// <returns> IFormAdapter converting from the specified IEddItem. </returns>
        public IFormAdapter CreateForm(IEddItem eddItem)
        {
            // Passing null for the parent makes the Form-typed overload run.
            return CreateForm(eddItem, null, null, null);
        }

        /// <summary>
        ///     Returns a new instance of IFormAdapter with the specified window title and the form buttons
        /// </summary>
        /// <param name="eddItem"> EddItem of the parameter form. </param>
        /// <param name="formButtons"> The specified form buttons which will be added between the apply and the cancel button. </param>
        /// <returns> IFormAdapter converting from the specified IEddItem. </returns>
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons)
        {
            return CreateForm(eddItem, formButtons, null, null);
        }

        /// <summary>
        ///     Returns a new instance of IFormAdapter with the specified window title and parent owner
        /// </summary>
        /// <param name="eddItem">EddItem of the parameter form.</param>
        /// <param name="hParentOwner">The parent window as the owner of this form.</param>
        /// <returns>IFormAdapter converting from the specified IEddItem.</returns>
        public IFormAdapter CreateForm(IEddItem eddItem, IntPtr hParentOwner)
        {
            // A zero handle or a handle not owned by a Windows Forms control gives no parent. A
            // control that is not a Form is also dropped, through the 'as' cast.
            var parentControl = hParentOwner != IntPtr.Zero ? Control.FromHandle(hParentOwner) : null;
            var mainWindow = parentControl as Form;
            return CreateForm(eddItem, null, null, mainWindow);
        }

        /// <summary>
        /// Returns a new instance of IFormAdapter with the specified window title, form buttons and parent owner
        /// </summary>
        /// <param name="eddItem">EddItem of the parameter form.</param>
        /// <param name="formButtons">The specified form buttons which will be added between the apply and the cancel button.</param>
        /// <param name="hParentOwner">The parent window as the owner of this form.</param>
        /// <returns>IFormAdapter converting from the specified IEddItem.</returns>
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, IntPtr hParentOwner)
        {
            // Overloads without a form type use FormType.Fixed.
            return CreateForm(eddItem, formButtons, FormType.Fixed, hParentOwner);
        }

        /// <summary>
        /// Returns a new instance of IFormAdapter with the specified window title, form buttons, parent owner, formType
        /// </summary>
        /// <param name="eddItem">EddItem of the parameter form.</param>
        /// <param name="formButtons">The specified form buttons which will be added between the apply and the cancel button.</param>
        /// <param name="formType">user defined type of form. Defines standard behaviour of form</param>
        /// <param name="hParentOwner">The parent window as the owner of this form.</param>
        /// <returns>IFormAdapter converting from the specified IEddItem.</returns>
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, FormType formType, IntPtr hParentOwner)
        {
            // Overloads without canCancel create forms that can be cancelled.
            return CreateForm(eddItem, formButtons, true, formType, hParentOwner);
        }
        /// <summary>
        ///     Returns a new instance of IFormAdapter with the specified window title, form buttons, parent owner, formType
        /// </summary>
        /// <param name="eddItem">EddItem of the parameter form.</param>
        /// <param name="formButtons">The specified form buttons which will be added between the apply and the cancel button.</param>
        /// <param name="canCancel"> Return if form can be canceled </param>
        /// <param name="formType">user defined type of form. Defines standard behaviour of form</param>
        /// <param name="hParentOwner">The parent window as the owner of this form.</param>
        /// <returns>IFormAdapter converting from the specified IEddItem.</returns>
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, bool canCancel, FormType formType, IntPtr hParentOwner)
        {
            // The handle is turned into a Form in the same way as the shorter handle overload. The
            // result is passed as the Form parent, with no working context.
            var parentControl = hParentOwner != IntPtr.Zero ? Control.FromHandle(hParentOwner) : null;
            var mainWindow = parentControl as Form;
            return CreateForm(eddItem, formButtons, canCancel, formType, null, mainWindow);
        }

        /// <summary>
        ///     Returns a new instance of IFormAdapter with the specified window title and parent owner
        /// </summary>
        /// <param name="eddItem"> EddItem of the parameter form. </param>
        /// <param name="hParentWindow"> The parent window as the owner of this form. </param>
        /// <returns> IFormAdapter converting from the specified IEddItem. </returns>
        public IFormAdapter CreateForm(IEddItem eddItem, IWin32Window hParentWindow)
        {
            // With no working context, this resolves to the IWin32Window overload, which keeps the
            // parent as an IWin32Window and does not convert it to a Form.
            return CreateForm(eddItem, null, null, hParentWindow);
        }

        /// <summary>
        ///     Returns a new instance of IFormAdapter with the specified window title, form buttons and parent owner
        /// </summary>
        /// <param name="eddItem"> EddItem of the parameter form. </param>
        /// <param name="formButtons"> The specified form buttons which will be added between the apply and the cancel button. </param>
        /// <param name="hParentWindow"> The parent window as the owner of this form. </param>
        /// <returns> IFormAdapter converting from the specified IEddItem. </returns>
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, IWin32Window hParentWindow)
        {
            return CreateForm(eddItem, formButtons, null, hParentWindow);
        }

        /// <summary>
        ///     Returns a new instance of IFormAdapter with the specified window title and a parent container.
        /// </summary>
        /// <param name="eddItem"> EddItem of the parameter form. </param>
        /// <param name="parentForm"> The parent window as the owner of this form. </param>
        /// <returns> IFormAdapter converting from the specified IEddItem. </returns>
        public IFormAdapter CreateForm(IEddItem eddItem, Form parentForm)
        {
            return CreateForm(eddItem, null, null, parentForm);
        }

        /// <summary>
        ///     Returns a new instance of IFormAdapter with the specified window title, form buttons and parent owner
        /// </summary>
        /// <param name="eddItem"> EddItem of the parameter form. </param>
        /// <param name="formButtons"> The specified form buttons which will be added between the apply and the cancel button. </param>
        /// <param name="parentForm"> The parent window as the owner of this form. </param>
        /// <returns> IFormAdapter converting from the specified IEddItem. </returns>
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, Form parentForm)
        {
            // The explicit null working context selects the overload that takes both a working
            // context and a Form parent.
            return CreateForm(eddItem, formButtons, FormType.Fixed, null, parentForm);
        }

        /// <summary>
        ///     Returns a new instance of IFormAdapter with the specified window title, form buttons and parent owner
        /// </summary>
        /// <param name="eddItem"> EddItem of the parameter form. </param>
        /// <param name="formButtons"> The specified form buttons which will be added between the apply and the cancel button. </param>
        /// <param name="formType"> user defined type of form. Defines standard behaviour of form </param>
        /// <param name="parentForm"> The parent window as the owner of this form. </param>
        /// <returns> IFormAdapter converting from the specified IEddItem. </returns>
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, FormType formType, Form parentForm)
        {
            return CreateForm(eddItem, formButtons, formType, null, parentForm);
        }

        /// <summary>
        /// Returns a new instance of IFormAdapter with the specified window title, form buttons and parent owner
        /// </summary>
        /// <param name="eddItem">EddItem of the parameter form.</param>
        /// <param name="formButtons">The specified form buttons which will be added between the apply and the cancel button.</param>
        /// <param name="canCancel"> Return if form can be canceled </param>
        /// <param name="formType">user defined type of form. Defines standard behaviour of form</param>
        /// <param name="parentForm">The parent window as the owner of this form.</param>
        /// <returns>IFormAdapter converting from the specified IEddItem.</returns>
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, bool canCancel, FormType formType, Form parentForm)
        {
            return this.CreateForm(eddItem, formButtons, canCancel, formType, null, parentForm);
        }

        //// This method is used to open a common file dialog.
        public DialogResult ShowFileOpenDialog(IWin32Window owner, string title, string initialPath, string filter,
            out string selectedPath)
        {
            // Without a default extension, an empty string is passed to the package.
            return ShowFileOpenDialog(owner, title, initialPath, filter, string.Empty, out selectedPath);
        }

        /// <summary>
        ///     This method is used to open a common file dialog
        /// </summary>
        /// <param name="owner"> This the the window which is the owner of the file open dialog </param>
        /// <param name="title">
        ///     This is an optional title for the file open dialog. "Select Project to open" is used if the
        ///     string is empty.
        /// </param>
        /// <param name="initialPath"> The is the intial path of the file dialog. If the string is empty, the dialog will show its last path. </param>
        /// <param name="selectedPath"> This outputs back the filename selected from the dialog. </param>
        /// <returns> This returns true if the user pressed the ok-button. </returns>
        public DialogResult ShowFileOpenDialog(IWin32Window owner, string title, string initialPath,
            out string selectedPath)
        {
            // An empty filter is passed here, and the package decides what an empty filter shows.
            return ShowFileOpenDialog(owner, title, initialPath, string.Empty, string.Empty, out selectedPath);
        }

        /// <summary>
        ///     This method is used to open a common file dialog
        /// </summary>
        /// <param name="owner"> This the the window which is the owner of the file open dialog </param>
        /// <param name="title">
        ///     This is an optional title for the file open dialog. "Select Project to open" is used if the
        ///     string is empty.
        /// </param>
        /// <param name="selectedPath"> This outputs back the filename selected from the dialog. </param>
        /// <returns> This returns true if the user pressed the ok-button. </returns>
        public DialogResult ShowFileOpenDialog(IWin32Window owner, string title, out string selectedPath)
        {
            return ShowFileOpenDialog(owner, title, string.Empty, string.Empty, string.Empty, out selectedPath);
        }

        /// <summary>
        ///     This method is used to open a common file dialog
        /// </summary>
        /// <param name="title">
        ///     This is an optional title for the file open dialog. "Select Project to open" is used if the
        ///     string is empty.
        /// </param>
        /// <param name="initialPath"> The is the intial path of the file dialog. If the string is empty, the dialog will show its last path. </param>
        /// <param name="filter"> This is the filter for the applied object: *.*, *.xml or *.dat</param>
        /// <param name="selectedPath"> This outputs back the filename selected from the dialog. </param>
        /// <returns> This returns true if the user pressed the ok-button. </returns>
        public DialogResult ShowFileOpenDialog(string title, string initialPath, string filter, out string selectedPath)
        {
            // A null owner is passed on. ShowFileOpenDialog does no thread marshalling, so it must
            // be called on the UI thread.
            return ShowFileOpenDialog(null, title, initialPath, filter, string.Empty, out selectedPath);
        }

        /// <summary>
        ///     This method is used to open a common file dialog
        /// </summary>
        /// <param name="title">
        ///     This is an optional title for the file open dialog. "Select Project to open" is used if the
        ///     string is empty.
        /// </param>
        /// <param name="initialPath"> The is the intial path of the file dialog. If the string is empty, the dialog will show its last path. </param>
        /// <param name="selectedPath"> This outputs back the filename selected from the dialog. </param>
        /// <returns> This returns true if the user pressed the ok-button. </returns>
        public DialogResult ShowFileOpenDialog(string title, string initialPath, out string selectedPath)
        {
            return ShowFileOpenDialog(null, title, initialPath, string.Empty, string.Empty, out selectedPath);
        }

        /// <summary>
        ///     This method is used to open a common file dialog
        /// </summary>
        /// <param name="title">
        ///     This is an optional title for the file open dialog. "Select Project to open" is used if the
        ///     string is empty.
        /// </param>
        /// <param name="selectedPath"> This outputs back the filename selected from the dialog. </param>
        /// <returns> This returns true if the user pressed the ok-button. </returns>
        public DialogResult ShowFileOpenDialog(string title, out string selectedPath)
        {
            return ShowFileOpenDialog(null, title, string.Empty, string.Empty, string.Empty, out selectedPath);
        }

        //// This method is used to save files as a dialog.
        public DialogResult ShowSaveDialog(string title, string initialDirectory, string fileName, string filter,
            string defaultExtension, bool addExtension, out string fullFileName)
        {
            // The stream output is required by the full overload but is not used. returnFileStream
            // is always false here, so the package is asked not to open a file.
            Stream tempFileStream;
            return ShowSaveDialog(
                null,
                title,
                initialDirectory,
                fileName,
                filter,
                defaultExtension,
                addExtension,
                false,
                out fullFileName,
                out tempFileStream);
        }

        /// <summary>
        ///     This method is used to save files as a dialog.
        /// </summary>
        /// <param name="title"> This is the kind of the action. </param>
        /// <param name="initialDirectory"> This is the initial directory of the dialog. </param>
        /// <param name="fileName"> This is the initial filename. </param>
        /// <param name="filter"> This is the filter for the files, which types should be displayed. </param>
        /// <param name="defaultExtension"> This is the default extension of the file, which is used if none are given. </param>
        /// <param name="fullFileName"> This is the full filename of the saved file. </param>
        /// <returns> This is the result of the FileDialog. </returns>
        public DialogResult ShowSaveDialog(string title, string initialDirectory, string fileName, string filter,
            string defaultExtension, out string fullFileName)
        {
            Stream tempFileStream;
            return ShowSaveDialog(
                null,
                title,
                initialDirectory,
                fileName,
                filter,
                defaultExtension,
                false,
                false,
                out fullFileName,
                out tempFileStream);
        }

        /// <summary>
        /// This method is used to save files as a dialog.
        /// </summary>
        /// <param name="title"> This is the kind of the action. </param>
        /// <param name="initialDirectory"> This is the initial directory of the dialog. </param>
        /// <param name="fileName"> This is the initial filename. </param>
        /// <param name="filter"> This is the filter for the files, which types should be displayed. </param>
        /// <param name="fullFileName"> This is the full filename of the saved file. </param>
        /// <returns> This is the result of the FileDialog. </returns>
        public DialogResult ShowSaveDialog(string title, string initialDirectory, string fileName, string filter,
            out string fullFileName)
        {
            // With no default extension, an empty string is passed and addExtension is false.
            Stream tempFileStream;
            return ShowSaveDialog(
                null,
                title,
                initialDirectory,
                fileName,
                filter,
                string.Empty,
                false,
                false,
                out fullFileName,
                out tempFileStream);
        }

        /// <summary>
        /// This method is used to save files as a dialog.
        /// </summary>
        /// <param name="title"> This is the kind of the action. </param>
        /// <param name="initialDirectory"> This is the initial directory of the dialog. </param>
        /// <param name="fileName"> This is the initial filename. </param>
        /// <param name="fullFileName"> This is the full filename of the saved file. </param>
        /// <returns> This is the result of the FileDialog. </returns>
        public DialogResult ShowSaveDialog(string title, string initialDirectory, string fileName, out string fullFileName)
        {
            Stream tempFileStream;
            return ShowSaveDialog(
                null,
                title,
                initialDirectory,
                fileName,
                string.Empty,
                string.Empty,
                false,
                false,
                out fullFileName,
                out tempFileStream);
        }

        /// <summary>
        ///     This method is used to save files as a dialog.
        /// </summary>
        /// <param name="title"> This is the kind of the action. </param>
        /// <param name="fileName"> This is the initial filename. </param>
        /// <param name="filter"> This is the filter for the files, which types should be displayed. </param>
        /// <param name="defaultExtension"> This is the default extension of the file, which is used if none are given. </param>
        /// <param name="addExtension"> Determines whether a file extension is automatically added. </param>
        /// <param name="fullFileName"> This is the full filename of the saved file. </param>
        /// <returns> This is the result of the FileDialog. </returns>
        public DialogResult ShowSaveDialog(string title, string fileName, string filter, string defaultExtension,
            bool addExtension, out string fullFileName)
        {
            Stream tempFileStream;
            // The initial directory is empty, so the package's own default directory applies.
            return ShowSaveDialog(
                null,
                title,
                string.Empty,
                fileName,
                filter,
                defaultExtension,
                addExtension,
                false,
                out fullFileName,
                out tempFileStream);
        }

        /// <summary>
        ///     This method is used to save files as a dialog.
        /// </summary>
        /// <param name="title"> This is the kind of the action. </param>
        /// <param name="filter"> This is the filter for the files, which types should be displayed. </param>
        /// <param name="defaultExtension"> This is the default extension of the file, which is used if none are given. </param>
        /// <param name="addExtension"> Determines whether a file extension is automatically added. </param>
        /// <param name="fullFileName"> This is the full filename of the saved file. </param>
        /// <returns> This is the result of the FileDialog. </returns>
        public DialogResult ShowSaveDialog(string title, string filter, string defaultExtension, bool addExtension,
            out string fullFileName)
        {
            Stream tempFileStream;
            return ShowSaveDialog(
                null,
                title,
                string.Empty,
                string.Empty,
                filter,
                defaultExtension,
                addExtension,
                false,
                out fullFileName,
                out tempFileStream);
        }

        /// <summary>
        ///     This method is used to save files as a dialog.
        /// </summary>
        /// <param name="title"> This is the kind of the action. </param>
        /// <param name="filter"> This is the filter for the files, which types should be displayed. </param>
        /// <param name="fullFileName"> This is the full filename of the saved file. </param>
        /// <returns> This is the result of the FileDialog. </returns>
        public DialogResult ShowSaveDialog(string title, string filter, out string fullFileName)
        {
            Stream tempFileStream;
            return ShowSaveDialog(
                null,
                title,
                string.Empty,
                string.Empty,
                filter,
                string.Empty,
                false,
                false,
                out fullFileName,
                out tempFileStream);
        }

        /// <summary>
        /// This method is used to save files as a dialog.
        /// </summary>
        /// <param name="title"> This is the kind of the action. </param>
        /// <param name="fullFileName"> This is the full filename of the saved file. </param>
        /// <returns> This is the result of the FileDialog. </returns>
        public DialogResult ShowSaveDialog(string title, out string fullFileName)
        {
            Stream tempFileStream;
            return ShowSaveDialog(
                null,
                title,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                false,
                false,
                out fullFileName,
                out tempFileStream);
        }

        /// <summary>
        /// This method is used to save files as a dialog.
        /// </summary>
        /// <param name="owner"> This a the object which is the owner of the dialog. </param>
        /// <param name="title"> This is the kind of the action. </param>
        /// <param name="fileName"> This is the initial filename. </param>
        /// <param name="filter"> This is the filter for the files, which types should be displayed. </param>
        /// <param name="defaultExtension"> This is the default extension of the file, which is used if none are given. </param>
        /// <param name="addExtension"> Determines whether a file extension is automatically added. </param>
        /// <param name="fullFileName"> This is the full filename of the saved file. </param>
        /// <returns> This is the result of the FileDialog. </returns>
        public DialogResult ShowSaveDialog(IWin32Window owner, string title, string fileName, string filter,
            string defaultExtension, bool addExtension, out string fullFileName)
        {
            Stream tempFileStream;
            return ShowSaveDialog(
                owner,
                title,
                string.Empty,
                fileName,
                filter,
                defaultExtension,
                addExtension,
                false,
                out fullFileName,
                out tempFileStream);
        }

        /// <summary>
        ///     This method is used to save files as a dialog.
        /// </summary>
        /// <param name="owner"> This a the object which is the owner of the dialog. </param>
        /// <param name="title"> This is the kind of the action. </param>
        /// <param name="filter"> This is the filter for the files, which types should be displayed. </param>
        /// <param name="defaultExtension"> This is the default extension of the file, which is used if none are given. </param>
        /// <param name="addExtension"> Determines whether a file extension is automatically added. </param>
        /// <param name="fullFileName"> This is the full filename of the saved file. </param>
        /// <returns> This is the result of the FileDialog. </returns>
        public DialogResult ShowSaveDialog(IWin32Window owner, string title, string filter, string defaultExtension,
            bool addExtension, out string fullFileName)
        {
            Stream tempFileStream;
            return ShowSaveDialog(
                owner,
                title,
                string.Empty,
                string.Empty,
                filter,
                defaultExtension,
                addExtension,
                false,
                out fullFileName,
                out tempFileStream);
        }

        /// <summary>
        ///     This method is used to save files as a dialog.
        /// </summary>
        /// <param name="owner"> This a the object which is the owner of the dialog. </param>
        /// <param name="title"> This is the kind of the action. </param>
        /// <param name="filter"> This is the filter for the files, which types should be displayed. </param>
        /// <param name="fullFileName"> This is the full filename of the saved file. </param>
        /// <returns> This is the result of the FileDialog. </returns>
        public DialogResult ShowSaveDialog(IWin32Window owner, string title, string filter, out string fullFileName)
        {
            Stream tempFileStream;
            return ShowSaveDialog(
                owner,
                title,
                string.Empty,
                string.Empty,
                filter,
                string.Empty,
                false,
                false,
                out fullFileName,
                out tempFileStream);
        }

        /// <summary>
        ///     This method is used to save files as a dialog.
        /// </summary>
        /// <param name="owner"> This a the object which is the owner of the dialog. </param>
        /// <param name="title"> This is the kind of the action. </param>
        /// <param name="initialDirectory"> This is the initial directory of the dialog. </param>
        /// <param name="fileName"> This is the initial filename. </param>
        /// <param name="filter"> This is the filter for the files, which types should be displayed. </param>
        /// <param name="defaultExtension"> This is the default extension of the file, which is used if none are given. </param>
        /// <param name="addExtension"> Determines whether a file extension is automatically added. </param>
        /// <param name="fullFileName"> This is the full filename of the saved file. </param>
        /// <returns> This is the result of the FileDialog. </returns>
        public DialogResult ShowSaveDialog(IWin32Window owner, string title, string initialDirectory, string fileName,
            string filter, string defaultExtension, bool addExtension, out string fullFileName)
        {
            Stream tempFileStream;
            return ShowSaveDialog(
                owner,
                title,
                initialDirectory,
                fileName,
                filter,
                defaultExtension,
                addExtension,
                false,
                out fullFileName,
                out tempFileStream);
        }

        /// <summary>
        ///     This method is used to save files as a dialog.
        /// </summary>
        /// <param name="owner"> This a the object which is the owner of the dialog. </param>
        /// <param name="title"> This is the kind of the action. </param>
        /// <param name="initialDirectory"> This is the initial directory of the dialog. </param>
        /// <param name="fileName"> This is the initial filename. </param>
        /// <param name="filter"> This is the filter for the files, which types should be displayed. </param>
        /// <param name="defaultExtension"> This is the default extension of the file, which is used if none are given. </param>
        /// <param name="fullFileName"> This is the full filename of the saved file. </param>
        /// <returns> This is the result of the FileDialog. </returns>
        public DialogResult ShowSaveDialog(IWin32Window owner, string title, string initialDirectory, string fileName,
            string filter, string defaultExtension, out string fullFileName)
        {
            Stream tempFileStream;
            return ShowSaveDialog(
                owner,
                title,
                initialDirectory,
                fileName,
                filter,
                defaultExtension,
                false,
                false,
                out fullFileName,
                out tempFileStream);
        }

        /// <summary>
        ///     This method is used to save files as a dialog.
        /// </summary>
        /// <param name="owner"> This a the object which is the owner of the dialog. </param>
        /// <param name="title"> This is the kind of the action. </param>
        /// <param name="initialDirectory"> This is the initial directory of the dialog. </param>
        /// <param name="fileName"> This is the initial filename. </param>
        /// <param name="filter"> This is the filter for the files, which types should be displayed. </param>
        /// <param name="fullFileName"> This is the full filename of the saved file. </param>
        /// <returns> This is the result of the FileDialog. </returns>
        public DialogResult ShowSaveDialog(IWin32Window owner, string title, string initialDirectory, string fileName,
            string filter, out string fullFileName)
        {
            Stream tempFileStream;
            return ShowSaveDialog(
                owner,
                title,
                initialDirectory,
                fileName,
                filter,
                string.Empty,
                false,
                false,
                out fullFileName,
                out tempFileStream);
        }

        /// <summary>
        ///     This method is used to save files as a dialog.
        /// </summary>
        /// <param name="owner"> This a the object which is the owner of the dialog. </param>
        /// <param name="title"> This is the kind of the action. </param>
        /// <param name="initialDirectory"> This is the initial directory of the dialog. </param>
        /// <param name="fileName"> This is the initial filename. </param>
        /// <param name="fullFileName"> This is the full filename of the saved file. </param>
        /// <returns> This is the result of the FileDialog. </returns>
        public DialogResult ShowSaveDialog(IWin32Window owner, string title, string initialDirectory, string fileName,
            out string fullFileName)
        {
            Stream tempFileStream;
            return ShowSaveDialog(
                owner,
                title,
                initialDirectory,
                fileName,
                string.Empty,
                string.Empty,
                false,
                false,
                out fullFileName,
                out tempFileStream);
        }

        /// <summary>
        ///     This method is used to save files as a dialog.
        /// </summary>
        /// <param name="owner"> This a the object which is the owner of the dialog. </param>
        /// <param name="title"> This is the kind of the action. </param>
        /// <param name="fullFileName"> This is the full filename of the saved file. </param>
        /// <returns> This is the result of the FileDialog. </returns>
        public DialogResult ShowSaveDialog(IWin32Window owner, string title, out string fullFileName)
        {
            Stream tempFileStream;
            return ShowSaveDialog(
                owner,
                title,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                false,
                false,
                out fullFileName,
                out tempFileStream);
        }
        #endregion

        #region Methods

        /// <summary>
        ///     This method creates a ui element from the passed edd item and the passed level detail information.
        /// </summary>
        /// <param name="eddItem"> This describes the eddItem which is represented from the ui element. </param>
        /// <param name="workingContext"> The ui working context that determines the cotainer implementation. </param>
        /// <returns>
        ///     <see cref="IControlAdapter" />  This is an abstraction of the created ui element.
        /// </returns>
        /// <exception cref="ArgumentNullException"> Is thrown if the passed containers are null. </exception>
        public IControlAdapter CreateControlAdapter(IEddItem eddItem, IViewWorkingContext workingContext)
        {
            // The configuration check runs before the argument check, so an unconfigured factory
            // throws InvalidOperationException even when eddItem is null.
            CheckFactoryConfiguration();

            if (eddItem == null)
            {
                throw new ArgumentNullException("eddItem");
            }
            // The result stays null if no registered package can build an adapter for this item,
            // and null is returned without an exception.
            IControlAdapter controlAdapter = null;

            // Packages are asked in registration order. The first non-null result wins, and later
            // packages are not asked.
            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    // A package that throws NotImplementedException is treated as not supporting
                    // the request, and the next package is tried. Any other exception propagates.
                    controlAdapter = package.CreateControlAdapter(eddItem, workingContext);
                }
                catch (NotImplementedException)
                {
                    controlAdapter = null;
                }
                if (controlAdapter != null)
                {
                    break;
                }
            }
            return controlAdapter;
        }

        /// <summary>
        ///     Returns a new instance of IFormAdapter
        /// </summary>
        /// <param name="eddItem">EddItem of the parameter form.</param>
        /// <param name="workingContext">The ui working context that determines the cotainer implementation.</param>
        /// <param name="parentForm">The parent window as the owner of this form.</param>
        /// <returns>IFormAdapter converting from the specified IEddItem.</returns>
        public IFormAdapter CreateForm(IEddItem eddItem, IViewWorkingContext workingContext, Form parentForm)
        {
            // Without form buttons, the call goes to the overload with FormType.Fixed.
            return CreateForm(eddItem, null, workingContext, parentForm);
        }

        /// <summary>
        ///     Returns a new instance of IFormAdapter with the specified window title, form buttons and parent owner
        /// </summary>
        /// <param name="eddItem">EddItem of the parameter form.</param>
        /// <param name="formButtons">The specified form buttons which will be added between the apply and the cancel button.</param>
        /// <param name="workingContext">The ui working context that determines the cotainer implementation.</param>
        /// <param name="parentForm">The parent window as the owner of this form.</param>
        /// <returns>IFormAdapter converting from the specified IEddItem.</returns>
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, IViewWorkingContext workingContext,
            Form parentForm)
        {
            return CreateForm(eddItem, formButtons, FormType.Fixed, workingContext, parentForm);
        }

        /// <summary>
        ///     Returns a new instance of IFormAdapter with the specified window title, form buttons and parent owner
        /// </summary>
        /// <param name="eddItem">EddItem of the parameter form.</param>
        /// <param name="formButtons">The specified form buttons which will be added between the apply and the cancel button.</param>
        /// <param name="formType">user defined type of form. Defines standard behaviour of form</param>
        /// <param name="workingContext">The ui working context that determines the cotainer implementation.</param>
        /// <param name="parentForm">The parent window as the owner of this form.</param>
        /// <returns>IFormAdapter converting from the specified IEddItem.</returns>
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, FormType formType, IViewWorkingContext workingContext,
            Form parentForm)
        {
            return CreateForm(eddItem, formButtons, true, formType, workingContext, parentForm);
        }
        /// <summary>
        ///     Returns a new instance of IFormAdapter with the specified window title, form buttons and parent owner
        /// </summary>
        /// <param name="eddItem">EddItem of the parameter form.</param>
        /// <param name="formButtons">The specified form buttons which will be added between the apply and the cancel button.</param>
        /// <param name="canCancel"> Return if form can be canceled </param>
        /// <param name="formType">user defined type of form. Defines standard behaviour of form</param>
        /// <param name="workingContext">The ui working context that determines the cotainer implementation.</param>
        /// <param name="parentForm">The parent window as the owner of this form.</param>
        /// <returns>IFormAdapter converting from the specified IEddItem.</returns>
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, bool canCancel, FormType formType, IViewWorkingContext workingContext,
            Form parentForm)
        {
            // All checks run before the Created event, so a rejected call raises no events at all.
            CheckFactoryConfiguration();

            if (eddItem == null)
            {
                throw new ArgumentNullException("eddItem");
            }

            // The form kind is decided only by the item type. Every item that is not a project
            // counts as MainWindow, and only a project item counts as ChildWindow.
            var mainWindow = (eddItem.ItemType != EddItemType.EDD_ITEM_TYPE_PROJECT);

            // Created is raised before any package is asked, so it fires even if no package
            // returns a form.
            FormAction?.Invoke(this, new FormEventArgs(mainWindow ? FormKind.MainWindow : FormKind.ChildWindow, FormActionType.Created));

            IFormAdapter form = null;
            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    // The working context and parent are passed unchanged to each package in turn,
                    // until one returns a form.
                    form = package.CreateForm(eddItem, formButtons, canCancel, formType, workingContext, parentForm);
                }
                catch (NotImplementedException)
                {
                    form = null;
                }

                if (form != null)
                {
                    break;
                }
            }
            // For MainWindow kinds, Closed is raised right after creation, before the form is
            // shown. Listeners therefore see a balanced Created and Closed pair at once.
            if (mainWindow)
            {
                FormAction?.Invoke(this, new FormEventArgs(FormKind.MainWindow, FormActionType.Closed));
            }
            else if (form != null)
            {
                // For project items, Closed is raised only when the returned form actually closes.
                // The anonymous handler captures this factory, so the form keeps a reference to it
                // until the form is released.
                form.FormClosed += delegate
                {
                    FormAction?.Invoke(this, new FormEventArgs(FormKind.ChildWindow, FormActionType.Closed));
                };
            }

            // This can be null when no package created the form. In that case, for a project item,
            // Created has been raised but Closed never will be.
            return form;
        }

        /// <summary>
        ///     Returns a new instance of IFormAdapter
        /// </summary>
        /// <param name="eddItem">EddItem of the parameter form.</param>
        /// <param name="workingContext">The ui working context that determines the cotainer implementation.</param>
        /// <param name="hParentWindow">The parent window as the owner of this form.</param>
        /// <returns>IFormAdapter converting from the specified IEddItem.</returns>
        public IFormAdapter CreateForm(IEddItem eddItem, IViewWorkingContext workingContext, IWin32Window hParentWindow)
        {
            // Without form buttons, this forwards to the IWin32Window overload with
            // FormType.Fixed.
            return CreateForm(eddItem, null, workingContext, hParentWindow);
        }
        /// <summary>
        ///     Returns a new instance of IFormAdapter with the specified window title, form buttons and parent owner
        /// </summary>
        /// <param name="eddItem">EddItem of the parameter form.</param>
        /// <param name="workingContext">The ui working context that determines the cotainer implementation.</param>
        /// <param name="hParentWindow">The parent window as the owner of this form.</param>
        /// <returns>IFormAdapter converting from the specified IEddItem.</returns>
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, IViewWorkingContext workingContext,
            IWin32Window hParentWindow)
        {
            return this.CreateForm(eddItem, formButtons, FormType.Fixed, workingContext, hParentWindow);
        }

        /// <summary>
        ///     Returns a new instance of IFormAdapter with the specified window title, form buttons and parent owner
        /// </summary>
        /// <param name="eddItem">EddItem of the parameter form.</param>
        /// <param name="formButtons">The specified form buttons which will be added between the apply and the cancel button.</param>
        /// <param name="formType">user defined type of form. Defines standard behaviour of form</param>
        /// <param name="workingContext">The ui working context that determines the cotainer implementation.</param>
        /// <param name="hParentWindow">The parent window as the owner of this form.</param>
        /// <returns>IFormAdapter converting from the specified IEddItem.</returns>
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, FormType formType, IViewWorkingContext workingContext,
            IWin32Window hParentWindow)
        {
            return CreateForm(eddItem, formButtons, true, formType, workingContext, hParentWindow);
        }

        /// <summary>
        ///     Returns a new instance of IFormAdapter with the specified window title, form buttons and parent owner
        /// </summary>
        /// <param name="eddItem">EddItem of the parameter form.</param>
        /// <param name="formButtons">The specified form buttons which will be added between the apply and the cancel button.</param>
        /// <param name="canCancel">Return if form can be canceled.</param>
        /// <param name="formType">user defined type of form. Defines standard behaviour of form</param>
        /// <param name="workingContext">The ui working context that determines the cotainer implementation.</param>
        /// <param name="hParentWindow">The parent window as the owner of this form.</param>
        /// <returns>IFormAdapter converting from the specified IEddItem.</returns>
        public IFormAdapter CreateForm(IEddItem eddItem, List<IFormButton> formButtons, bool canCancel, FormType formType, IViewWorkingContext workingContext,
            IWin32Window hParentWindow)
        {
            CheckFactoryConfiguration();

            if (eddItem == null)
            {
                throw new ArgumentNullException("eddItem");
            }

            // This follows the same rule as the Form-parent overload: any item that is not a
            // project item counts as MainWindow.
            var mainWindow = (eddItem.ItemType != EddItemType.EDD_ITEM_TYPE_PROJECT);

            FormAction?.Invoke(this, new FormEventArgs(mainWindow ? FormKind.MainWindow : FormKind.ChildWindow, FormActionType.Created));

            IFormAdapter form = null;
            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    // The parent is passed as an IWin32Window. Unlike the handle overloads, it is
                    // not converted to a Form.
                    form = package.CreateForm(eddItem, formButtons, canCancel, formType, workingContext, hParentWindow);
                }
                catch (NotImplementedException)
                {
                    form = null;
                }

                if (form != null)
                {
                    break;
                }
            }
            if (mainWindow)
            {
                // For main-window kinds, Closed is raised immediately after creation, as in the
                // Form-parent overload.
                FormAction?.Invoke(this, new FormEventArgs(FormKind.MainWindow, FormActionType.Closed));
            }
            else if (form != null)
            {
                form.FormClosed += delegate
                {
                    FormAction?.Invoke(this, new FormEventArgs(FormKind.ChildWindow, FormActionType.Closed));
                };
            }

            return form;
        }

        /// <summary>
        ///     This method creates a ui element which is responsible for the representation of the applications life circle.
        /// </summary>
        /// <param name="rootObject"> This describes an eddItem which is represented from the ui element. </param>
        /// <param name="applicationViewType">
        ///     <see cref="ApplicationViewType" />  This indicates the ui environment of the application.
        /// </param>
        /// <param name="args">
        ///     Any objects which will be passed to the application framework from the context of execution,
        ///     for example the window application form.
        /// </param>
        /// <returns>
        ///     <see cref="IFrameApplication" />  This is the application framework description where the application life cicle is
        ///     done.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     Is thrown if the passed rootless context or common header information is
        ///     null.
        /// </exception>
        public IFrameApplication CreateFrameApplication(object rootObject, ApplicationViewType applicationViewType,
            params object[] args)
        {
            // rootObject is not checked for null, and each package decides what to do with it.
            CheckFactoryConfiguration();

            IFrameApplication frameApplication = null;
            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    // args is passed as the same array to every package, so a package that changes
                    // it affects the packages asked after it.
                    frameApplication = package.CreateFrameApplication(rootObject, applicationViewType, args);
                }
                catch (NotImplementedException)
                {
                    frameApplication = null;
                }

                if (frameApplication != null)
                {
                    break;
                }
            }
            return frameApplication;
        }

        /// <summary>
        /// This method provides functionality for the process of progress (starting, incrementing and ending).
        /// </summary>
        /// <param name="caption">This is the caption of the ProgressState dialog. "" can used to use the default value</param>
        /// <param name="message">This is additional description of the progress e.g.: "Processing..."</param>
        /// <param name="nTotalSteps">The number of total steps in the progress.</param>
        /// <param name="nPerformedSteps">The number of performed steps in the progress.</param>
        /// <param name="displayAbortButton">Whether the progress can be aborted or not.</param>
        /// <param name="progressState">
        ///     <see cref="mEDD_PROGRESSSTATE" />
        /// </param>
        /// <returns>This indicates the result of the progressing, true or false.</returns>
        public bool ShowProgressDialog(string caption, string message, int nTotalSteps, int nPerformedSteps,
            bool displayAbortButton, ref mEDD_PROGRESSSTATE progressState)
        {
            // pr: Progress dialog muss auf der Main Thread des Applikation geschalten werden.
            FormAction?.Invoke(this, new FormEventArgs(FormKind.Progress, FormActionType.Created));

            // The handler's return value is cast to mEDD_PROGRESSSTATE. The handler's return codes
            // must therefore match that enum's values.
            progressState =
                (mEDD_PROGRESSSTATE)ProgressDialogHandler.GetInstance()
                    .ShowProgress(caption, message, nTotalSteps, nPerformedSteps, displayAbortButton);

            // Closed follows directly after ShowProgress returns, so Created and Closed bracket
            // one progress update, not the whole lifetime of the dialog.
            FormAction?.Invoke(this, new FormEventArgs(FormKind.Progress, FormActionType.Closed));

            // The method always returns true. The result of the progress step is reported only
            // through progressState.
            return true;
        }

        /// <summary>
        /// This method provides functionality for the process of progress (starting, incrementing and ending).
        /// </summary>
        /// <param name="hEddObject"><see cref="mEDD_OBJECT_HANDLE" />  This is the native object handle of the underlying item
        /// information from the platform</param>
        /// <param name="caption">This is the caption of the ProgressState dialog. "" can used to use the default value</param>
        /// <param name="message">This is additional description of the progress e.g.: "Processing..."</param>
        /// <param name="nTotalSteps">The number of total steps in the progress.</param>
        /// <param name="nPerformedSteps">The number of performed steps in the progress.</param>
        /// <param name="progressState"><see cref="mEDD_PROGRESSSTATE" />
        /// </param>
        /// <returns>This indicates the result of the progressing, true or false.</returns>
        public bool ShowProgressDialog(uint hEddObject, string caption, string message, int nTotalSteps, int nPerformedSteps, ref mEDD_PROGRESSSTATE progressState)
        {
            // pr: Progress dialog muss auf der Main Thread des Applikation geschalten werden.
            FormAction?.Invoke(this, new FormEventArgs(FormKind.Progress, FormActionType.Created));

            // This overload passes the object handle instead of the abort-button flag. The handler
            // then decides the abort behaviour itself.
            progressState =
                (mEDD_PROGRESSSTATE)ProgressDialogHandler.GetInstance()
                    .ShowProgress(caption, message, nTotalSteps, nPerformedSteps, hEddObject);

            FormAction?.Invoke(this, new FormEventArgs(FormKind.Progress, FormActionType.Closed));

            return true;
        }

        /// <summary>
        /// This method provides functionality for the process of progress (starting, incrementing and ending).
        /// </summary>
        /// <param name="hEddObject">
        /// <see cref="mEDD_OBJECT_HANDLE" />  This is the native object handle of the underlying item information from the platform.
        /// </param>
        /// <param name="performProgressDialog">Flag to show or hide the wait cursor</param>
        /// <returns>This indicates the result of the progress, true or false</returns>
        public bool ShowProgressDialog(uint hEddObject, bool performProgressDialog)
        {
            // No FormAction events are raised for this overload, and no package configuration is
            // required.
            ProgressDialogHandler.GetInstance().ShowProgress(hEddObject, performProgressDialog);
            return true;
        }

        /// <summary>
        ///     This method creates a ui element which is responsible for the representation of the applications life circle.
        /// </summary>
        /// <param name="rootObject"> This describes an eddItem which is represented from the ui element. </param>
        /// <param name="type">
        ///     <see cref="ApplicationViewType" />  This indicates the ui environment of the application.
        /// </param>
        /// <param name="applicationContext"> This indicates the context of the application. </param>
        /// <param name="args">
        ///     Any objects which will be passed to the application framework from the context of execution,
        ///     for example the window frame control.
        /// </param>
        /// <returns>
        ///     <see cref="IView" />  This is an abstraction of the created ui element.
        /// </returns>
        /// <exception cref="ArgumentNullException"> Is thrown if the passed rootless context is null. </exception>
        /// <exception cref="InvalidOperationException"> Is thrown if the passed rootless context is null. </exception>
        public IView CreateView(object rootObject, ApplicationViewType type, IApplicationContext applicationContext,
            params object[] args)
        {
            CheckFactoryConfiguration();

            // applicationContext is required, but rootObject may be null.
            if (applicationContext == null)
            {
                throw new ArgumentNullException("applicationContext");
            }
            IView applicationView = null;

            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    applicationView = package.CreateView(rootObject, type, applicationContext, args);
                }
                catch (NotImplementedException)
                {
                    applicationView = null;
                }

                if (applicationView != null)
                {
                    break;
                }
            }
            return applicationView;
        }

        /// <summary>
        ///     This method creates a ui element from the passed navigation element which is displayed on the UCNavigation.
        /// </summary>
        /// <param name="eddItem"> This describes the eddItem which is represented from the ui element. </param>
        /// <param name="workingContext"> The ui working context holds the container implementation handler. </param>
        /// <returns>
        ///     <see cref="IControlAdapter" />  This is an abstraction of the created ui element.
        /// </returns>
        /// <exception cref="ArgumentNullException"> Is thrown if the passed containers are null. </exception>
        public ILayoutManagerAdapter CreateLayoutManagerAdapter(IEddItem eddItem,
            IViewWorkingContext workingContext)
        {
            CheckFactoryConfiguration();

            if (eddItem == null)
            {
                throw new ArgumentNullException("eddItem");
            }
            ILayoutManagerAdapter navigationElementAdapter = null;

            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    navigationElementAdapter = package.CreateLayoutManagerAdapter(eddItem, workingContext);
                }
                catch (NotImplementedException)
                {
                    navigationElementAdapter = null;
                }

                if (navigationElementAdapter != null)
                {
                    break;
                }
            }
            return navigationElementAdapter;
        }

        /// <summary>
        ///     This method creates a ui element from the passed navigation element which is displayed on the UCNavigation.
        /// </summary>
        /// <param name="workingContext"> The ui working context holds the container implementation handler. </param>
        /// <returns>
        ///     <see cref="IControlAdapter" />  This is an abstraction of the created ui element.
        /// </returns>
        /// <exception cref="ArgumentNullException"> Is thrown if the passed containers are null. </exception>
        public IControlAdapter CreateTableViewAdapter(IViewWorkingContext workingContext)
        {
            // Unlike the other adapters, this method has no item argument, and workingContext is
            // required.
            CheckFactoryConfiguration();

            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }
            IControlAdapter tableViewAdapter = null;

            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    tableViewAdapter = package.CreateTableViewAdapter(workingContext);
                }
                catch (NotImplementedException)
                {
                    tableViewAdapter = null;
                }

                if (tableViewAdapter != null)
                {
                    break;
                }
            }
            return tableViewAdapter;
        }

        /// <summary>
        ///     This function creates a ui element from the passed eddItem element which is displayed on the UCTabControl.
        /// </summary>
        /// <param name="hObjectHandle"> This describes the native object handle  which is represented from the ui element. </param>
        /// <param name="workingContext"> The ui working context holds the container implementation handler. </param>
        /// <returns>
        ///     <see cref="IControlAdapter" />  This is an abstraction of the created ui element.
        /// </returns>
        /// <exception cref="ArgumentNullException"> Is thrown if the passed containers are null. </exception>
        public ITabControlAdapter CreateTabControlAdapter(uint hObjectHandle, IViewWorkingContext workingContext)
        {
            CheckFactoryConfiguration();

            // A handle of 0 is treated as a missing argument and reported as
            // ArgumentNullException, even though the value is a uint.
            if (hObjectHandle == 0)
            {
                throw new ArgumentNullException("hObjectHandle");
            }
            ITabControlAdapter tabControlAdapter = null;
            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    // workingContext itself is not checked, so null is passed to the packages as
                    // it is.
                    tabControlAdapter = package.CreateTabControlAdapter(hObjectHandle, workingContext);
                }
                catch (NotImplementedException)
                {
                    tabControlAdapter = null;
                }
                if (tabControlAdapter != null)
                {
                    break;
                }
            }
            return tabControlAdapter;
        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="owner"> This is an owner object for the MessageBox. </param>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="detailedText"> This is the detailed text of the MessageBox. </param>
        /// <param name="buttons"> This is the MessageBoxButtons! </param>
        /// <param name="defaultButton"> This indicates the MessageBoxDefaultButton! </param>
        /// <param name="icon"> This is the display icon of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        public DialogResult ShowMessageBox(IWin32Window owner, string caption, string text, string detailedText,
            MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton, MessageBoxIcon icon)
        {
            DialogResult result;

            // Without an owner, the call is moved to the thread that owns the main window control
            // when the caller is on another thread. The owner is then chosen there by
            // ShowMessageBoxInternal.
            if (owner == null)
            {
                var mainWindowControl = MainWindowAccess.MainWindowControl as Control;

                // If there is no main window control, or the caller is already on its thread, the
                // box is shown on the calling thread.
                if (mainWindowControl != null && mainWindowControl.InvokeRequired)
                {
                    var d = new DelegateShowMessageBoxInternal(ShowMessageBoxInternal);

                    // Control.Invoke blocks until the box is closed on the UI thread and returns
                    // the boxed DialogResult. The argument array must match the delegate's
                    // parameter order exactly.
                    result = (DialogResult)mainWindowControl.Invoke(
                        d,
                        new object[] { null, caption, text, detailedText, buttons, defaultButton, icon });
                }
                else
                {
                    result = ShowMessageBoxInternal(null, caption, text, detailedText, buttons, defaultButton, icon);
                }
            }
            else
            {
                // A Windows Forms control owner marshals to its own thread. This way the box never
                // runs on a thread other than its owner's.
                var ownerControl = owner as Control;

                if (ownerControl != null)
                {
                    if (ownerControl.InvokeRequired)
                    {
                        var d = new DelegateShowMessageBoxInternal(ShowMessageBoxInternal);

                        result = (DialogResult)ownerControl.Invoke(
                            d,
                            new object[] { ownerControl, caption, text, detailedText, buttons, defaultButton, icon });
                    }
                    else
                    {
                        result = ShowMessageBoxInternal(ownerControl, caption, text, detailedText, buttons, defaultButton, icon);
                    }
                }
                else
                {
                    // A native window that is not a control has no Windows Forms thread to marshal
                    // to. If FromHandle returns null, the box is shown on the calling thread.
                    var invokeTo = Control.FromHandle(owner.Handle);

                    if (invokeTo != null && invokeTo.InvokeRequired)
                    {
                        var d = new DelegateShowMessageBoxInternal(ShowMessageBoxInternal);

                        result = (DialogResult)invokeTo.Invoke(
                            d,
                            new object[] { owner, caption, text, detailedText, buttons, defaultButton, icon });
                    }
                    else
                    {
                        result = ShowMessageBoxInternal(owner, caption, text, detailedText, buttons, defaultButton, icon);
                    }
                }
            }

            return result;

        }

        /// <summary>
        ///     This method shows a MessageBox.
        /// </summary>
        /// <param name="owner"> This is an owner object for the MessageBox. </param>
        /// <param name="caption"> This is the caption of the MessageBox. </param>
        /// <param name="text"> This is the display text of the MessageBox. </param>
        /// <param name="detailedText"> This is the detailed text of the MessageBox. </param>
        /// <param name="buttons"> This is the MessageBoxButtons! </param>
        /// <param name="defaultButton"> This indicates the MessageBoxDefaultButton! </param>
        /// <param name="icon"> This is the display icon of the MessageBox. </param>
        /// <returns> This is the result of the MessageBox. </returns>
        private DialogResult ShowMessageBoxInternal(IWin32Window owner, string caption, string text,
            string detailedText, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton,
            MessageBoxIcon icon)
        {
            // The configuration check runs after marshalling, so the exception for an unconfigured
            // factory is raised on the UI thread and carried back through Invoke.
            CheckFactoryConfiguration();

            // Set as default owner id no owner is given(search for open form and after that for MainWindow)
            if (owner == null)
            {
                // Found already built form just can use it
                // Prevent ArgumentException when handle is zero
                IntPtr hMainWindow = Process.GetCurrentProcess().MainWindowHandle;

                // A zero main window handle is skipped, because Control.FromHandle is not called
                // with it.
                if (hMainWindow != IntPtr.Zero)
                {
                    var processControl = Control.FromHandle(hMainWindow);

                    // The process main window is used as the owner only when the current thread
                    // owns it, so the box is never parented across threads. Otherwise the default
                    // window is tried.
                    if (processControl != null && !processControl.InvokeRequired)
                    {
                        owner = processControl as Form;
                    }
                }
                if (owner == null)
                {
                    // If both lookups fail, owner stays null and the packages show an unowned box.
                    if (MainWindowAccess.DefaultWindow != null)
                    {
                        owner = MainWindowAccess.DefaultWindow;
                    }
                }
            }
            // Created is raised on the thread that shows the box, which after marshalling is the
            // UI thread.
            FormAction?.Invoke(this, new FormEventArgs(FormKind.MessageBox, FormActionType.Created));

            var result = DialogResult.None;
            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    // A package that returns DialogResult.None is treated as not having handled
                    // the request, and the next package is asked.
                    result = package.ShowMessageBox(owner, caption, text, detailedText, buttons, defaultButton, icon);
                }
                catch (NotImplementedException)
                {
                    result = DialogResult.None;
                }

                if (result != DialogResult.None)
                {
                    break;
                }
            }

            FormAction?.Invoke(this, new FormEventArgs(FormKind.MessageBox, FormActionType.Closed));

            // DialogResult.None means that no registered package showed the box.
            return result;
        }

        /// <summary>
        ///     This method shows an input box for a change log entry.
        /// </summary>
        /// <param name="owner"> This is an owner object for the input box. </param>
        /// <param name="caption"> This is the caption of the input box. </param>
        /// <param name="changeLogAction"> This is the change log action the input is requested for. </param>
        /// <returns> This is the entered text. </returns>
        public string ShowInputBox(IWin32Window owner, string caption, ChangeLogActions changeLogAction)
        {
            // This overload neither checks the package configuration nor marshals. It must run on
            // the UI thread, and with no registered packages it would fail when it reads the list.
            string retvalue = string.Empty;

            FormAction?.Invoke(this, new FormEventArgs(FormKind.InputBox, FormActionType.Created));

            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    retvalue = package.ShowInputBox(owner, caption, changeLogAction);
                }
                catch (NotImplementedException)
                {
                    retvalue = string.Empty;
                }

                // An empty string counts as "not handled", so a package whose user left the box
                // empty causes the next package to be asked.
                if (!string.IsNullOrEmpty(retvalue))
                {
                    break;
                }
            }

            FormAction?.Invoke(this, new FormEventArgs(FormKind.InputBox, FormActionType.Closed));

            // The result is empty when no package answered or every package returned empty text.
            return retvalue;
        }

        /// <summary>
        ///     This is a method for displaying an input box with the requiered attributes.
        /// </summary>
        /// <param name="owner"> This is an owner object for the input box. </param>
        /// <param name="caption"> This is a caption of the input box. </param>
        /// <param name="text"> This is a display text of the input box. </param>
        /// <param name="returnValue"> This is the return value from the input box specifiaction. </param>
        /// <returns> This is a result of the input box. </returns>
        public DialogResult ShowInputBox(IWin32Window owner, string caption, string text, out string returnValue)
        {
            // The default value is empty here, so the text box opens blank.
            return ShowInputBox(owner, caption, text, string.Empty, out returnValue);
        }

        /// <summary>
        ///     This is a method for displaying a message box with the requiered attributes.
        /// </summary>
        /// <param name="caption"> This is a caption of the message box. </param>
        /// <param name="text"> This is a display text of the message box. </param>
        /// <param name="defaultValue"> This is the default value, which is shown in the textbox. </param>
        /// <param name="returnValue">  This is the return value from the input box specifiaction. </param>
        /// <returns> This is a result of the message box. </returns>
        public DialogResult ShowInputBox(IWin32Window owner, string caption, string text, string defaultValue,
            out string returnValue)
        {
            // returnValue is set before any branch, because C# requires out parameters to be
            // assigned on every path. It stays empty if the box is not confirmed.
            returnValue = string.Empty;

            DialogResult result;

            if (owner == null)
            {
                // Without an owner, the most recently opened form from FormManager becomes the
                // owner. The main window control decides only which thread the call runs on.
                owner = FormManager.GetInstance().GetLastOpenedForm();

                var mainWindowControl = MainWindowAccess.MainWindowControl as Control;

                if (mainWindowControl != null && mainWindowControl.InvokeRequired)
                {
                    var d = new DelegateShowInputBoxInternal(ShowInputBoxInternal);

                    // The out parameter cannot go through Control.Invoke directly. The slot at
                    // index 4 of the argument array receives the value written by the delegate,
                    // and that value is read back after Invoke returns.
                    var parameter = new object[] { owner, caption, text, defaultValue, returnValue };
                    result = (DialogResult)mainWindowControl.Invoke(d, parameter);
                    // Index 4 is the position of returnValue in DelegateShowInputBoxInternal.
                    // Reordering the delegate's parameters requires changing this index in all
                    // three branches.
                    returnValue = parameter[4] as string ?? string.Empty;
                }
                else
                {
                    // On the calling thread, the out parameter can be passed directly.
                    result = ShowInputBoxInternal(owner, caption, text, defaultValue, out returnValue);
                }
            }
            else
            {
                // A control owner marshals to its own thread, and the result is read back through
                // the argument array in the same way as above.
                var ownerControl = owner as Control;

                if (ownerControl != null)
                {
                    if (ownerControl.InvokeRequired)
                    {
                        var d = new DelegateShowInputBoxInternal(ShowInputBoxInternal);

                        var parameter = new object[] { owner, caption, text, defaultValue, returnValue };
                        result = (DialogResult)ownerControl.Invoke(d, parameter);

                        returnValue = parameter[4] as string ?? string.Empty;
                    }
                    else
                    {
                        result = ShowInputBoxInternal(ownerControl, caption, text, defaultValue, out returnValue);
                    }
                }
                else
                {
                    // A native window without a Windows Forms control cannot be marshalled, so the
                    // box is shown on the calling thread.
                    var invokeTo = Control.FromHandle(owner.Handle);

                    if (invokeTo != null && invokeTo.InvokeRequired)
                    {
                        var d = new DelegateShowInputBoxInternal(ShowInputBoxInternal);

                        var parameter = new object[] { owner, caption, text, defaultValue, returnValue };
                        result = (DialogResult)invokeTo.Invoke(d, parameter);
                        returnValue = parameter[4] as string ?? string.Empty;
                    }
                    else
                    {
                        result = ShowInputBoxInternal(owner, caption, text, defaultValue, out returnValue);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The out parameter of this delegate is why callers pass an object array and read slot 4
        /// afterwards.
        /// </summary>
        private delegate DialogResult DelegateShowInputBoxInternal(IWin32Window owner, string caption, string text,
            string defaultText, out string returnValue);

        /// <summary>
        ///     This method shows a Input box.
        /// </summary>
        /// <param name="owner"> This is an owner object for the MessageBox. </param>
        /// <param name="message"> This is the message of the input dialog. </param>
        /// <param name="title"> This is the title of the input dialog. </param>
        /// <param name="defaultValue"> This is the value of the input box. </param>
        /// <param name="returnValue"> This is the returning string of the input dialog. </param>
        /// <returns> This is the result of the input dialog. </returns>
        private DialogResult ShowInputBoxInternal(IWin32Window owner, string message, string title,
            string defaultValue, out string returnValue)
        {
            // returnValue is cleared first, so a failing configuration check or an unhandled
            // request leaves it empty, never unassigned.
            returnValue = string.Empty;

            CheckFactoryConfiguration();

            // Created is raised before the owner is resolved and before any package is asked, so
            // it fires even when no package shows the box.
            FormAction?.Invoke(this, new FormEventArgs(FormKind.InputBox, FormActionType.Created));

            // Set as default owner id no owner is given(search for open form and after that for MainWindow)
            if (owner == null)
            {
                // Found already built form just can use it

                // Prevent ArgumentException when handle is zero
                IntPtr hMainWindow = Process.GetCurrentProcess().MainWindowHandle;

                if (hMainWindow != IntPtr.Zero)
                {
                    var processControl = Control.FromHandle(hMainWindow);

                    // As for message boxes, the process main window becomes the owner only if this
                    // thread owns it.
                    if (processControl != null && !processControl.InvokeRequired)
                    {
                        owner = processControl as Form;
                    }
                }
                if (owner == null)
                {
                    if (MainWindowAccess.DefaultWindow != null)
                    {
                        owner = MainWindowAccess.DefaultWindow;
                    }
                }
            }
            var result = DialogResult.None;
            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    // Each package may overwrite returnValue. The value returned is the one from
                    // the last package asked, which is the first one to give a result other than
                    // None.
                    result = package.ShowInputBox(owner, message, title, defaultValue, out returnValue);
                }
                catch (NotImplementedException)
                {
                    result = DialogResult.None;
                }

                if (result != DialogResult.None)
                {
                    // Ergebnis also aufhoeren wenn irgendwer nicht None kommt
                    break;
                }
            }
            // Closed is raised on every path that reached Created without an exception.
            FormAction?.Invoke(this, new FormEventArgs(FormKind.InputBox, FormActionType.Closed));

            return result;
        }
        /// <summary>
        /// The parameter order here must match the object arrays built in ShowMessageBox.
        /// </summary>
        private delegate DialogResult DelegateShowMessageBoxInternal(IWin32Window owner, string caption, string text,
            string detailedText, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton, MessageBoxIcon icon);

        //This method provides functionality for showing a searchform wich will be topmost and not blocked by another modal form. 
        public ISearchForm ShowSearchForm(IWin32Window owner)
        {
            ISearchForm result;

            // As with the input box, the last opened form from FormManager is used as the owner,
            // and the call is marshalled to the main window control's thread.
            if (owner == null)
            {
                owner = FormManager.GetInstance().GetLastOpenedForm();

                var mainWindowControl = MainWindowAccess.MainWindowControl as Control;

                if (mainWindowControl != null && mainWindowControl.InvokeRequired)
                {
                    var d = new DelegateShowSearchForm(ShowSearchFormInternal);

                    // Invoke returns the search form created on the UI thread, so the form belongs
                    // to that thread and not to the caller's.
                    result = (ISearchForm)mainWindowControl.Invoke(d, new object[] { owner });
                }
                else
                {
                    result = ShowSearchFormInternal(owner);
                }
            }
            else
            {
                var ownerControl = owner as Control;

                if (ownerControl != null)
                {
                    if (ownerControl.InvokeRequired)
                    {
                        var d = new DelegateShowSearchForm(ShowSearchFormInternal);

                        // When the owner is a control, that control itself is passed to the
                        // internal method, not the original IWin32Window reference. Both point to
                        // the same object.
                        result = (ISearchForm)ownerControl.Invoke(d, new object[] { ownerControl });
                    }
                    else
                    {
                        result = ShowSearchFormInternal(ownerControl);
                    }
                }
                else
                {
                    // A native window with no control wrapper is shown from the calling thread.
                    var invokeTo = Control.FromHandle(owner.Handle);

                    if (invokeTo != null && invokeTo.InvokeRequired)
                    {
                        var d = new DelegateShowSearchForm(ShowSearchFormInternal);

                        result = (ISearchForm)invokeTo.Invoke(d, new object[] { owner });
                    }
                    else
                    {
                        result = ShowSearchFormInternal(owner);
                    }
                }
            }

            return result;
        }

        private delegate ISearchForm DelegateShowSearchForm(IWin32Window owner);

        /// <summary>
        /// Owner resolution here matches the message box and input box: the process main window on
        /// the same thread first, then the default window.
        /// </summary>
        private ISearchForm ShowSearchFormInternal(IWin32Window owner)
        {
            ISearchForm instance = null;

            // No FormAction events are raised for search forms.
            CheckFactoryConfiguration();

            // Set as default owner id no owner is given(search for open form and after that for MainWindow)
            if (owner == null)
            {
                // Found already built form just can use it

                // Prevent ArgumentException when handle is zero
                IntPtr hMainWindow = Process.GetCurrentProcess().MainWindowHandle;

                if (hMainWindow != IntPtr.Zero)
                {
                    var processControl = Control.FromHandle(hMainWindow);

                    if (processControl != null && !processControl.InvokeRequired)
                    {
                        owner = processControl as Form;
                    }
                }
                if (owner == null)
                {
                    if (MainWindowAccess.DefaultWindow != null)
                    {
                        owner = MainWindowAccess.DefaultWindow;
                    }
                }
            }

            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    instance = package.ShowSearchForm(owner);
                }
                catch (NotImplementedException)
                {
                    instance = null;
                }

                if (instance != null)
                {
                    break;
                }
            }
            // The result is null when no package provides a search form.
            return instance;
        }

        /// <summary>
        ///     This method creates an instance of an application form.
        /// </summary>
        /// <returns> This is the instance of the created form. </returns>
        public Form CreateApplicationForm()
        {
            CheckFactoryConfiguration();

            Form instance = null;

            // The first package that returns a form supplies the application form. Later packages
            // are not asked.
            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    instance = package.CreateApplicationForm();
                }
                catch (NotImplementedException)
                {
                    instance = null;
                }

                if (instance != null)
                {
                    break;
                }
            }
            return instance;
        }

        /// <summary>
        /// This method provides functionality for the process of progress (starting, incrementing and ending).
        /// </summary>
        /// <returns>This indicates the result of the progressing, true or false.</returns>
        public IProgressDialog CreateProgressDialog()
        {
            // No events are raised here. Only ShowProgressDialog reports progress to FormAction.
            CheckFactoryConfiguration();

            IProgressDialog form = null;

            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    form = package.CreateProgressDialog();
                }
                catch (NotImplementedException)
                {
                    form = null;
                }

                if (form != null)
                {
                    break;
                }
            }
            return form;
        }
        /// <summary>
        ///     This method is used to open a common file dialog
        /// </summary>
        /// <param name="owner"> This the the window which is the owner of the file open dialog </param>
        /// <param name="title">
        ///     This is an optional title for the file open dialog. "Select Project to open" is used if the
        ///     string is empty.
        /// </param>
        /// <param name="initialPath"> The is the intial path of the file dialog. If the string is empty, the dialog will show its last path. </param>
        /// <param name="filter"> This is the filter for the applied object: *.*, *.xml or *.dat.</param>
        /// <param name="defaultExtension">This is the default extension.</param>
        /// <param name="selectedPath"> This outputs back the filename selected from the dialog. </param>
        /// <returns> This returns true if the user pressed the ok-button. </returns>
        public DialogResult ShowFileOpenDialog(IWin32Window owner, string title, string initialPath, string filter,
            string defaultExtension, out string selectedPath)
        {
            // This method does no thread marshalling, so callers must already be on the UI thread.
            CheckFactoryConfiguration();

            // selectedPath is set before the loop, so it is assigned even if every package throws
            // NotImplementedException.
            selectedPath = string.Empty;

            FormAction?.Invoke(this, new FormEventArgs(FormKind.FileOpenDialog, FormActionType.Created));

            var result = DialogResult.None;
            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    // Each package writes selectedPath. The value returned is the one from the
                    // package that ended the loop, or from the last package tried.
                    result = package.ShowFileOpenDialog(
                        owner,
                        title,
                        initialPath,
                        filter,
                        defaultExtension,
                        out selectedPath);
                }
                catch (NotImplementedException)
                {
                    result = DialogResult.None;
                }
                // DialogResult.None means "not handled". Cancel counts as handled and ends the
                // search.
                if (result != DialogResult.None)
                {
                    break;
                }
            }

            FormAction?.Invoke(this, new FormEventArgs(FormKind.FileOpenDialog, FormActionType.Closed));
            return result;
        }

        /// <summary>
        ///     This method is used to save files as a dialog.
        /// </summary>
        /// <param name="owner"> This a the object which is the owner of the dialog. </param>
        /// <param name="title"> This is the kind of the action. </param>
        /// <param name="initialDirectory"> This is the initial directory of the dialog. </param>
        /// <param name="fileName"> This is the initial filename. </param>
        /// <param name="filter"> This is the filter for the files, which types should be displayed. </param>
        /// <param name="defaultExtension"> This is the default extension of the file, which is used if none are given. </param>
        /// <param name="addExtension"> Determines whether a file extension is automatically added. </param>
        /// <param name="returnFileStream"> Returns the stream object </param>
        /// <param name="fullFileName"> This is the full filename of the saved file. </param>
        /// <param name="fileStream"> Returns the stream </param>
        /// <returns> This is the result of the FileDialog. </returns>
        public DialogResult ShowSaveDialog(IWin32Window owner, string title, string initialDirectory, string fileName,
            string filter, string defaultExtension, bool addExtension, bool returnFileStream, out string fullFileName,
            out Stream fileStream)
        {
            CheckFactoryConfiguration();

            // Both outputs are preset, so a null stream and an empty name are returned when no
            // package handles the dialog.
            fullFileName = string.Empty;
            fileStream = null;

            FormAction?.Invoke(this, new FormEventArgs(FormKind.FileSaveDialog, FormActionType.Created));

            var result = DialogResult.None;
            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    // fileStream is opened by the package only when returnFileStream is true.
                    // Whoever receives the stream must dispose of it.
                    result = package.ShowSaveDialog(
                        owner,
                        title,
                        initialDirectory,
                        fileName,
                        filter,
                        defaultExtension,
                        addExtension,
                        returnFileStream,
                        out fullFileName,
                        out fileStream);
                }
                catch (NotImplementedException)
                {
                    result = DialogResult.None;
                }
                if (result != DialogResult.None)
                {
                    break;
                }
            }
            // Closed is raised even when no package showed the dialog, so the Created and Closed
            // events always come in pairs.
            FormAction?.Invoke(this, new FormEventArgs(FormKind.FileSaveDialog, FormActionType.Closed));

            return result;
        }

        /// <summary>
        ///     This method provides access to the platform system informations.
        /// </summary>
        /// <returns> <see cref="ISystemInfo" />  This is the platform system informations. </returns>
        public ISystemInfo GetSystemInfo()
        {
            // This throws when no package is registered, and so does IsDemoMode, which calls this
            // method.
            CheckFactoryConfiguration();

            ISystemInfo instance = null;
            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    // The first package that supplies system information wins.
                    instance = package.GetSystemInfo();
                }
                catch (NotImplementedException)
                {
                    instance = null;
                }

                if (instance != null)
                {
                    break;
                }
            }
            return instance;
        }

        /// <summary>
        ///     This method creates a message log manager, which is encapsulating the infomation flow for showing and deleting
        ///     messages.
        /// </summary>
        /// <returns>
        ///     <see cref="IMessageLogManager" />  This are the message log informations.
        /// </returns>
        public IMessageLogManager CreateMessageLogManager()
        {
            // The event wiring below runs only when a package returned a manager.
            CheckFactoryConfiguration();

            IMessageLogManager instance = null;
            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    instance = package.CreateMessageLogManager();
                }
                catch (NotImplementedException)
                {
                    instance = null;
                }

                if (instance != null)
                {
                    break;
                }
            }
            if (instance != null)
            {
                // Each call subscribes new handlers on the returned manager. A manager returned
                // again from a later call would raise each event once per subscription.
                instance.MessageLogShown += delegate(object sender, EventArgs args)
                {
                    FormAction?.Invoke(this, new FormEventArgs(FormKind.MessageLog, FormActionType.Created));
                };
                // The show and close events of the message log are passed on to FormAction as
                // MessageLog Created and Closed.
                instance.MessageLogClosed += delegate(object sender, EventArgs args)
                {
                    FormAction?.Invoke(this, new FormEventArgs(FormKind.MessageLog, FormActionType.Closed));
                };
            }

            return instance;
        }

        /// <summary>
        ///     This method creates a message log manager, which is encapsulating the infomation flow for showing and deleting
        ///     messages.
        /// </summary>
        /// <returns>
        ///     <see cref="IMessageLogManager" />  This are the message log informations.
        /// </returns>
        public IMessageLogManager CreateMessageLogManager(bool bWithRegister)
        {
            CheckFactoryConfiguration();

            IMessageLogManager instance = null;
            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    // The flag is passed to each package unchanged. Its meaning is left to the
                    // package.
                    instance = package.CreateMessageLogManager(bWithRegister);
                }
                catch (NotImplementedException)
                {
                    instance = null;
                }

                if (instance != null)
                {
                    break;
                }
            }
            if (instance != null)
            {
                // The same event forwarding is attached as in the parameterless overload.
                instance.MessageLogShown += delegate(object sender, EventArgs args)
                {
                    FormAction?.Invoke(this, new FormEventArgs(FormKind.MessageLog, FormActionType.Created));
                };
                instance.MessageLogClosed += delegate(object sender, EventArgs args)
                {
                    FormAction?.Invoke(this, new FormEventArgs(FormKind.MessageLog, FormActionType.Closed));
                };
            }

            return instance;
        }

        /// <summary>
        ///     This method creates a message log manager, which is encapsulating the infomation flow for showing and deleting
        ///     messages.
        /// </summary>
        /// <param name="hEddObject">
        ///     <see cref="mEDD_OBJECT_HANDLE" />  This is the native object handle of the underlying item information from the
        ///     platform.
        /// </param>
        /// <returns>
        ///     <see cref="IMessageLogManager" />  This are the message log informations.
        /// </returns>
        public IMessageLogManager CreateMessageLogManager(uint hEddObject)
        {
            CheckFactoryConfiguration();

            IMessageLogManager instance = null;
            foreach (var package in m_GlobalUIPackages.Values)
            {
                try
                {
                    // The native handle is not checked here, and 0 is passed on unchanged.
                    instance = package.CreateMessageLogManager(hEddObject);
                }
                catch (NotImplementedException)
                {
                    instance = null;
                }

                if (instance != null)
                {
                    break;
                }
            }
            if (instance != null)
            {
                instance.MessageLogShown += delegate(object sender, EventArgs args)
                {
                    FormAction?.Invoke(this, new FormEventArgs(FormKind.MessageLog, FormActionType.Created));
                };
                instance.MessageLogClosed += delegate(object sender, EventArgs args)
                {
                    FormAction?.Invoke(this, new FormEventArgs(FormKind.MessageLog, FormActionType.Closed));
                };
            }
            return instance;
        }

        private static string BuildAssemblyID(IUIPackageInfo packageInfo)
        {
            var str = new StringBuilder();
            str.Append(packageInfo.AssemblyName);
            str.Append("@");
            str.Append(packageInfo.FullFactoryName);

            if (packageInfo.AssemblyVersion != null)
            {
                str.Append("@");
                str.Append(packageInfo.AssemblyVersion);
            }

            return str.ToString();
        }

        /// <summary>
        /// This returns an instance from the static cache when the same key was created before.
        /// Otherwise it loads the assembly, or reuses the loaded one, and creates the factory type.
        /// It returns null when the file is missing, the version differs or the type is not an
        /// IUIPackage.
        /// </summary>
        private static IUIPackage GetUIPackageFactory(IUIPackageInfo packageInfo)
        {
            IUIPackage factoryPackage = null;
            Assembly assembly = null;
            var assemblyId = BuildAssemblyID(packageInfo);
            // The whole lookup and creation runs under the factory cache lock. Two callers
            // therefore never create two instances for the same key.
            lock (s_LockFactoryCache)
            {
                if (s_UIPackageFactoryCache.Keys.Contains(assemblyId))
                {
                    factoryPackage = s_UIPackageFactoryCache[assemblyId];
                }
                if (factoryPackage == null)
                {
                    // The assembly cache is keyed by file name only, so different versions of one
                    // file share a single entry.
                    if (s_LoadedAssemblies.Keys.Contains(packageInfo.AssemblyName))
                    {
                        assembly = s_LoadedAssemblies[packageInfo.AssemblyName];
                        var assemblyName = assembly.GetName();
                        //version not compareable!!!
                        if (packageInfo.AssemblyVersion != null &&
                            assemblyName.Version.ToString() != packageInfo.AssemblyVersion)
                        {
                            // A version mismatch clears the reference, and the locked branch below
                            // may then try to load the file again.
                            assembly = null;
                        }
                    }
                    if (assembly == null)
                    {
                        // The assembly load lock is always taken inside the factory cache lock.
                        // Any other code that takes both locks must use the same order to avoid a
                        // deadlock.
                        lock (s_LockAssemblyLoad)
                        {
                            // If the name is already cached but its version did not match, no
                            // reload happens. assembly stays null and the method returns null.
                            if (!s_LoadedAssemblies.Keys.Contains(packageInfo.AssemblyName))
                            {
                                // The file is looked up next to the assembly containing UIFactory.
                                // Application.StartupPath is used only when that directory cannot
                                // be determined.
                                var assemblyFile =
                                    Path.Combine(
                                        Path.GetDirectoryName(Assembly.GetAssembly(typeof(UIFactory)).Location) ??
                                        Application.StartupPath, packageInfo.AssemblyName);
                                // A missing file is not an error here. The method then returns
                                // null, and RegisterUIPackage returns false.
                                if (File.Exists(assemblyFile))
                                {
                                    try
                                    {
                                        // LoadFrom loads in the load-from context, so dependencies
                                        // are also looked up in the package's folder.
                                        assembly = Assembly.LoadFrom(assemblyFile);
                                    }
                                    catch (ArgumentNullException ane)
                                    {
                                        CTraceWrapper.TraceMessage(
                                            mEDD_Trace_Level.EDD_TRACE_WARNING,
                                            mEDD_Trace_FunctionType.EDD_TRACE_FUNCTIONTYPE_INTERNAL, c_StrModuleName,
                                            "UIFactory.GetUIPackageFactory",
                                            "Loading PackageFactoryAssembly failed with reason: {0}", ane);
                                        // Each load failure is traced with its exception and then
                                        // rethrown unchanged, so the caller of RegisterUIPackage
                                        // receives the original exception.
                                        throw;
                                    }
                                    catch (FileNotFoundException fnfe)
                                    {
                                        CTraceWrapper.TraceMessage(
                                            mEDD_Trace_Level.EDD_TRACE_WARNING,
                                            mEDD_Trace_FunctionType.EDD_TRACE_FUNCTIONTYPE_INTERNAL, c_StrModuleName,
                                            "UIFactory.GetUIPackageFactory",
                                            "Loading PackageFactoryAssembly failed with reason: {0}", fnfe);
                                        throw;
                                    }
                                    catch (FileLoadException fle)
                                    {
                                        CTraceWrapper.TraceMessage(
                                            mEDD_Trace_Level.EDD_TRACE_WARNING,
                                            mEDD_Trace_FunctionType.EDD_TRACE_FUNCTIONTYPE_INTERNAL, c_StrModuleName,
                                            "UIFactory.GetUIPackageFactory",
                                            "Loading PackageFactoryAssembly failed with reason: {0}", fle);
                                        throw;
                                    }
                                    catch (BadImageFormatException bife)
                                    {
                                        CTraceWrapper.TraceMessage(
                                            mEDD_Trace_Level.EDD_TRACE_WARNING,
                                            mEDD_Trace_FunctionType.EDD_TRACE_FUNCTIONTYPE_INTERNAL, c_StrModuleName,
                                            "UIFactory.GetUIPackageFactory",
                                            "Loading PackageFactoryAssembly failed with reason: {0}", bife);
                                        throw;
                                    }
                                    catch (SecurityException se)
                                    {
                                        CTraceWrapper.TraceMessage(
                                            mEDD_Trace_Level.EDD_TRACE_WARNING,
                                            mEDD_Trace_FunctionType.EDD_TRACE_FUNCTIONTYPE_INTERNAL, c_StrModuleName,
                                            "UIFactory.GetUIPackageFactory",
                                            "Loading PackageFactoryAssembly failed with reason: {0}", se);
                                        throw;
                                    }
                                    catch (ArgumentException ae)
                                    {
                                        CTraceWrapper.TraceMessage(
                                            mEDD_Trace_Level.EDD_TRACE_WARNING,
                                            mEDD_Trace_FunctionType.EDD_TRACE_FUNCTIONTYPE_INTERNAL, c_StrModuleName,
                                            "UIFactory.GetUIPackageFactory",
                                            "Loading PackageFactoryAssembly failed with reason: {0}", ae);
                                        throw;
                                    }
                                    catch (PathTooLongException pece)
                                    {
                                        CTraceWrapper.TraceMessage(
                                            mEDD_Trace_Level.EDD_TRACE_WARNING,
                                            mEDD_Trace_FunctionType.EDD_TRACE_FUNCTIONTYPE_INTERNAL, c_StrModuleName,
                                            "UIFactory.GetUIPackageFactory",
                                            "Loading PackageFactoryAssembly failed with reason: {0}", pece);
                                        throw;
                                    }

                                    // The loaded assembly's version is checked in the same string
                                    // form as for a cached assembly. A mismatch means it is not
                                    // cached and no instance is created.
                                    var assemblyName = assembly.GetName();
                                    //version not compareable!!!
                                    if (packageInfo.AssemblyVersion != null &&
                                        assemblyName.Version.ToString() != packageInfo.AssemblyVersion)
                                    {
                                        assembly = null;
                                    }
                                    if (assembly != null)
                                    {
                                        // Only assemblies whose version matches, or that were
                                        // loaded without a requested version, are added to the
                                        // cache.
                                        s_LoadedAssemblies.Add(packageInfo.AssemblyName, assembly);
                                    }
                                }
                            }
                        }
                    }
                    if (factoryPackage == null && assembly != null)
                    {
                        var typeName = packageInfo.FullFactoryName;
                        object instance;
                        try
                        {
                            // ignoreCase is true, so the factory type name matches regardless of
                            // letter case. CreateInstance returns null when no type of that name
                            // exists.
                            instance = assembly.CreateInstance(typeName, true);
                        }
                        catch (ArgumentException ae)
                        {
                            CTraceWrapper.TraceMessage(
                                mEDD_Trace_Level.EDD_TRACE_WARNING,
                                mEDD_Trace_FunctionType.EDD_TRACE_FUNCTIONTYPE_INTERNAL, c_StrModuleName,
                                "UIFactory.GetUIPackageFactory",
                                "Loading PackageFactory failed with reason: {0}", ae);
                            // Creation failures are traced and rethrown, as load failures are.
                            throw;
                        }
                        catch (MissingMethodException mme)
                        {
                            CTraceWrapper.TraceMessage(
                                mEDD_Trace_Level.EDD_TRACE_WARNING,
                                mEDD_Trace_FunctionType.EDD_TRACE_FUNCTIONTYPE_INTERNAL, c_StrModuleName,
                                "UIFactory.GetUIPackageFactory",
                                "Loading PackageFactory failed with reason: {0}", mme);
                            throw;
                        }
                        catch (FileNotFoundException fnfe)
                        {
                            CTraceWrapper.TraceMessage(
                                mEDD_Trace_Level.EDD_TRACE_WARNING,
                                mEDD_Trace_FunctionType.EDD_TRACE_FUNCTIONTYPE_INTERNAL, c_StrModuleName,
                                "UIFactory.GetUIPackageFactory",
                                "Loading PackageFactory failed with reason: {0}", fnfe);
                            throw;
                        }
                        catch (FileLoadException fle)
                        {
                            CTraceWrapper.TraceMessage(
                                mEDD_Trace_Level.EDD_TRACE_WARNING,
                                mEDD_Trace_FunctionType.EDD_TRACE_FUNCTIONTYPE_INTERNAL, c_StrModuleName,
                                "UIFactory.GetUIPackageFactory",
                                "Loading PackageFactory failed with reason: {0}", fle);
                            throw;
                        }
                        catch (BadImageFormatException bife)
                        {
                            CTraceWrapper.TraceMessage(
                                mEDD_Trace_Level.EDD_TRACE_WARNING,
                                mEDD_Trace_FunctionType.EDD_TRACE_FUNCTIONTYPE_INTERNAL, c_StrModuleName,
                                "UIFactory.GetUIPackageFactory",
                                "Loading PackageFactory failed with reason: {0}", bife);
                            throw;
                        }
                        // A null instance means the type was not found. Nothing is cached, and the
                        // method returns null without tracing.
                        if (instance != null)
                        {
                            factoryPackage = instance as IUIPackage;
                            // A type that exists but does not implement IUIPackage is traced and
                            // not cached. It is created again on the next attempt.
                            if (factoryPackage == null)
                            {
                                CTraceWrapper.TraceMessage(
                                    mEDD_Trace_Level.EDD_TRACE_WARNING,
                                    mEDD_Trace_FunctionType.EDD_TRACE_FUNCTIONTYPE_INTERNAL, c_StrModuleName,
                                    "UIFactory.GetUIPackageFactory",
                                    "The created instance was not type of IUIFactroyPackage");
                            }
                            else
                            {
                                // The key is checked again before adding, although the lock
                                // already guarantees it was absent at the start of this call.
                                if (!s_UIPackageFactoryCache.Keys.Contains(assemblyId))
                                {
                                    s_UIPackageFactoryCache.Add(assemblyId, factoryPackage);
                                }
                            }
                        }
                    }
                }
            }
            // The instance is shared through the static cache. Every factory key with the same
            // assembly, type and version uses the same package object.
            return factoryPackage;
        }
        #endregion

        #region Properties

        /// <summary>
        /// This is set only by SetThreadCulture. It stays null when the language setting is null,
        /// because no culture is applied in that case.
        /// </summary>
        public CultureInfo CurrentCulture { get; private set; }

        /// <summary>
        ///     This property retrieves if the current platform is in demo mode or not. If no platform system info can be retrieved
        ///     the property delivers true.
        /// </summary>
        public bool IsDemoMode
        {
            get
            {
                // GetSystemInfo throws when no package is registered, so reading this property on
                // an unconfigured factory throws instead of returning true.
                var systemInfo = GetSystemInfo();
                // If no package supplies system information, the property reports demo mode.
                return systemInfo == null || systemInfo.IsDemoMode;
            }
        }

        #endregion
    }
}
