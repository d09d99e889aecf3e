// Stand-in for the native device engine's object model API: not the real engine, which
// interprets device descriptions and talks to field devices. This plain simulated engine keeps,
// in memory, what a device file (XML, see the README) describes: settings, device objects with
// their attributes and, per attribute, the values a simulated device answers with.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Siemens.Automation.Edd.Base.EddlApiWrapper;
using Siemens.Automation.Edd.Base.TraceWrapper;

namespace Siemens.Automation.Edd.Base.EddOMApiWrapper
{
    /// <summary>
    /// The simulated engine: one simulated device per object.
    /// </summary>
    public static class CEddOMApiWrapper
    {
        /// <summary>Error code of an unknown object, attribute, setting or order.</summary>
        public const int c_ErrorNotFound = -1876951000;

        /// <summary>Error code of a device that does not answer (an ident-check error).</summary>
        public const int c_ErrorNoAnswer = -1876938735;

        /// <summary>Error code of a communication aborted by the user.</summary>
        public const int c_ErrorAborted = -1876951001;

        private const string c_ObjectNameAttribute = "EDD_ObjectName";

        /// <summary>One attribute of an object and the values its device answers with.</summary>
        private class EngineAttribute
        {
            public string Id;
            public string Value;
            public ushort Status;
            public short Type;
            public string[] DeviceValues;
            public int NextDeviceValue;
        }

        /// <summary>One device object.</summary>
        private class EngineObject
        {
            public uint Handle;
            public string Name;
            public string CatalogPath;
            public string File;
            public mEDD_OBJECTCLASS ObjectClass;
            public bool Online;
            public bool Answers;
            public bool Connected;
            public int StepTime;
            public readonly Dictionary<string, EngineAttribute> Attributes = new Dictionary<string, EngineAttribute>();
        }

        /// <summary>One read order, single or cyclic.</summary>
        private class ReadOrder
        {
            public int Id;
            public uint Handle;
            public List<string> Identifiers;
            public int CycleTime;
            public DLG_CallbackRead Callback;
            public readonly ManualResetEvent Stop = new ManualResetEvent(false);
        }

        private static readonly object s_Lock = new object();
        private static Dictionary<uint, EngineObject> s_Objects = new Dictionary<uint, EngineObject>();
        private static Dictionary<string, object> s_Settings = new Dictionary<string, object>();
        private static Dictionary<int, string> s_ErrorTexts = new Dictionary<int, string>();
        private static Dictionary<string, string> s_Catalog = new Dictionary<string, string>();
        private static readonly Dictionary<int, ReadOrder> s_Orders = new Dictionary<int, ReadOrder>();
        private static readonly List<object> s_EddlObjects = new List<object>();
        private static int s_LastOrderId;

        private static readonly List<DLG_AttributesChangedNotify> s_AttributesChanged = new List<DLG_AttributesChangedNotify>();
        private static readonly List<DLG_AttributesStatusChangedNotify> s_StatusChanged = new List<DLG_AttributesStatusChangedNotify>();
        private static readonly List<DLG_CommunicationStatusNotify> s_CommunicationStatus = new List<DLG_CommunicationStatusNotify>();
        private static readonly List<DLG_ProgressNotify> s_Progress = new List<DLG_ProgressNotify>();
        private static readonly List<DLG_CommunicationProgressNotify> s_CommunicationProgress = new List<DLG_CommunicationProgressNotify>();
        private static readonly List<KeyValuePair<string, DLG_ChangeSettingsAttributeNotify>> s_SettingsChanged =
            new List<KeyValuePair<string, DLG_ChangeSettingsAttributeNotify>>();

        #region Device file and settings

        /// <summary>
        /// Loads a device file; it replaces the objects, settings, error texts and catalog. Running
        /// read orders go on with the objects of the same handles.
        /// </summary>
        public static void Load(string path)
        {
            XElement root = XDocument.Load(path).Root;
            var objects = new Dictionary<uint, EngineObject>();
            foreach (XElement element in root.Elements("Object"))
            {
                var obj = new EngineObject
                {
                    Handle = (uint)element.Attribute("handle"),
                    Name = (string)element.Attribute("name") ?? string.Empty,
                    CatalogPath = (string)element.Attribute("catalogPath") ?? string.Empty,
                    File = (string)element.Attribute("file"),
                    ObjectClass = element.Attribute("class") == null ? 0
                        : (mEDD_OBJECTCLASS)Enum.Parse(typeof(mEDD_OBJECTCLASS), (string)element.Attribute("class")),
                    Online = (bool?)element.Attribute("online") ?? true,
                    Answers = (bool?)element.Attribute("answers") ?? true,
                    Connected = (bool?)element.Attribute("connected") ?? false,
                    StepTime = (int?)element.Attribute("stepTime") ?? 0
                };
                foreach (XElement attributeElement in element.Elements("Attribute"))
                {
                    var attribute = new EngineAttribute
                    {
                        Id = (string)attributeElement.Attribute("id"),
                        Value = (string)attributeElement.Attribute("value") ?? string.Empty,
                        Status = (ushort?)(uint?)attributeElement.Attribute("status") ?? 0,
                        Type = attributeElement.Attribute("type") == null ? (short)0
                            : (short)(EDDL_TYPE)Enum.Parse(typeof(EDDL_TYPE), (string)attributeElement.Attribute("type"))
                    };
                    attribute.DeviceValues = ((string)attributeElement.Attribute("device") ?? attribute.Value).Split(';');
                    obj.Attributes[attribute.Id] = attribute;
                }
                objects[obj.Handle] = obj;
            }
            lock (s_Lock)
            {
                s_Objects = objects;
                s_Settings = root.Elements("Setting").ToDictionary(e => (string)e.Attribute("id"), e => (object)(string)e.Attribute("value"));
                s_ErrorTexts = root.Elements("Error").ToDictionary(e => (int)e.Attribute("code"), e => (string)e.Attribute("text"));
                s_Catalog = root.Elements("Catalog").ToDictionary(
                    e => (string)e.Attribute("path") + "|" + (string)e.Attribute("attribute"), e => (string)e.Attribute("value"));
                s_EddlObjects.Clear();
            }
        }

        /// <summary>
        /// Sets a settings attribute and raises the registered settings-changed notifications.
        /// </summary>
        public static void SetSettingsAttribute(string identifier, object value)
        {
            List<DLG_ChangeSettingsAttributeNotify> handlers;
            lock (s_Lock)
            {
                s_Settings[identifier] = value;
                handlers = s_SettingsChanged.Where(p => p.Key == identifier).Select(p => p.Value).ToList();
            }
            foreach (var handler in handlers)
            {
                Raise(() => handler(identifier, value));
            }
        }

        public static int EDD_GetSettingsAttribute(string identifier, ref object value)
        {
            lock (s_Lock)
            {
                if (!s_Settings.TryGetValue(identifier, out object setting))
                {
                    return c_ErrorNotFound;
                }
                value = setting;
                return 0;
            }
        }

        public static int EDD_RegisterChangeSettingsAttributeNotify(DLG_ChangeSettingsAttributeNotify dlg, string identifier)
        {
            lock (s_Lock)
            {
                s_SettingsChanged.Add(new KeyValuePair<string, DLG_ChangeSettingsAttributeNotify>(identifier, dlg));
            }
            return 0;
        }

        public static int EDD_GetErrorInfo(int errorCode, string s1, int i1, string s2, int i2, ref int lineNr, ref int lineIdx,
            ref string errorNoTranslated, ref string errorList)
        {
            lock (s_Lock)
            {
                errorNoTranslated = s_ErrorTexts.TryGetValue(errorCode, out string text) ? text : errorCode.ToString(CultureInfo.InvariantCulture);
                errorList = errorNoTranslated;
            }
            return 0;
        }

        #endregion

        #region Notifications

        public static int EDD_RegisterAttributesChangedNotify(DLG_AttributesChangedNotify dlg)
        {
            return Register(s_AttributesChanged, dlg);
        }

        public static int EDD_UnregisterAttributesChangedNotify(DLG_AttributesChangedNotify dlg)
        {
            return Unregister(s_AttributesChanged, dlg);
        }

        public static int EDD_RegisterAttributesStatusChangedNotify(DLG_AttributesStatusChangedNotify dlg)
        {
            return Register(s_StatusChanged, dlg);
        }

        public static int EDD_UnregisterAttributesStatusChangedNotify(DLG_AttributesStatusChangedNotify dlg)
        {
            return Unregister(s_StatusChanged, dlg);
        }

        public static int EDD_RegisterCommunicationStatusNotify(DLG_CommunicationStatusNotify dlg)
        {
            return Register(s_CommunicationStatus, dlg);
        }

        public static int EDD_UnregisterCommunicationStatusNotify(DLG_CommunicationStatusNotify dlg)
        {
            return Unregister(s_CommunicationStatus, dlg);
        }

        public static int EDD_RegisterProgressNotify(DLG_ProgressNotify dlg)
        {
            return Register(s_Progress, dlg);
        }

        public static int EDD_UnregisterProgressNotify(DLG_ProgressNotify dlg)
        {
            return Unregister(s_Progress, dlg);
        }

        public static int EDD_RegisterCommunicationProgressNotify(DLG_CommunicationProgressNotify dlg)
        {
            return Register(s_CommunicationProgress, dlg);
        }

        public static int EDD_UnregisterCommunicationProgressNotify(DLG_CommunicationProgressNotify dlg)
        {
            return Unregister(s_CommunicationProgress, dlg);
        }

        /// <summary>Adds a handler once; registering it again changes nothing.</summary>
        private static int Register<T>(List<T> list, T dlg)
        {
            lock (s_Lock)
            {
                if (dlg != null && !list.Contains(dlg))
                {
                    list.Add(dlg);
                }
            }
            return 0;
        }

        private static int Unregister<T>(List<T> list, T dlg)
        {
            lock (s_Lock)
            {
                return list.Remove(dlg) ? 0 : c_ErrorNotFound;
            }
        }

        private static List<T> Handlers<T>(List<T> list)
        {
            lock (s_Lock)
            {
                return new List<T>(list);
            }
        }

        /// <summary>Calls a handler; what it throws is traced, as the native engine would not pass it on.</summary>
        private static void Raise(Action call)
        {
            try
            {
                call();
            }
            catch (Exception exc)
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.ERROR, mEDD_Trace_FunctionType.APP, "EddOM", "Raise", "Handler failed: {0}", exc);
            }
        }

        #endregion

        #region Objects and attributes

        public static int EDD_GetObjectClass(uint hEddObject, ref mEDD_OBJECTCLASS objectClass)
        {
            EngineObject obj = Find(hEddObject);
            if (obj == null)
            {
                return c_ErrorNotFound;
            }
            objectClass = obj.ObjectClass;
            return 0;
        }

        public static int EDD_GetObjectType(uint hEddObject, ref mEDD_OBJECTTYPE objectType)
        {
            EngineObject obj = Find(hEddObject);
            if (obj == null)
            {
                return c_ErrorNotFound;
            }
            objectType = obj.Online ? mEDD_OBJECTTYPE.mEDD_OBJECTTYPE_ONLINE : mEDD_OBJECTTYPE.mEDD_OBJECTTYPE_ABSTRACT;
            return 0;
        }

        public static int EDD_GetCatalogPath(uint hEddObject, ref string catalogPath)
        {
            EngineObject obj = Find(hEddObject);
            if (obj == null)
            {
                return c_ErrorNotFound;
            }
            catalogPath = obj.CatalogPath;
            return 0;
        }

        public static int EDD_IsConnected(uint hEddObject)
        {
            EngineObject obj = Find(hEddObject);
            return (obj != null && obj.Connected) ? 1 : 0;
        }

        public static int EDD_GetAttribute(uint hEddObject, string identifier, ref object value)
        {
            lock (s_Lock)
            {
                EngineObject obj = Find(hEddObject);
                if (obj != null && identifier == c_ObjectNameAttribute)
                {
                    value = obj.Name;
                    return 0;
                }
                EngineAttribute attribute = FindAttribute(obj, identifier);
                if (attribute == null)
                {
                    return c_ErrorNotFound;
                }
                value = attribute.Value;
                return 0;
            }
        }

        /// <summary>
        /// Gets an attribute as text; numbers are formatted in the culture of the GUI_Language setting.
        /// </summary>
        public static int EDD_GetAttributeAsString(uint hEddObject, string identifier, ref string value)
        {
            lock (s_Lock)
            {
                EngineAttribute attribute = FindAttribute(Find(hEddObject), identifier);
                if (attribute == null)
                {
                    return c_ErrorNotFound;
                }
                value = attribute.Value;
                if (double.TryParse(attribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                {
                    value = number.ToString(InterfaceCulture());
                }
                return 0;
            }
        }

        public static int EDD_GetAttributeStatusFlags(uint hEddObject, string identifier, ref ushort status)
        {
            lock (s_Lock)
            {
                EngineAttribute attribute = FindAttribute(Find(hEddObject), identifier);
                if (attribute == null)
                {
                    return c_ErrorNotFound;
                }
                status = attribute.Status;
                return 0;
            }
        }

        /// <summary>Gets the EDDL root handle of an object.</summary>
        public static int EDD_GetEDDRoot(uint hEddObject, ref IntPtr hEddRoot)
        {
            lock (s_Lock)
            {
                EngineObject obj = Find(hEddObject);
                if (obj == null)
                {
                    return c_ErrorNotFound;
                }
                hEddRoot = EddlHandle(obj);
                return 0;
            }
        }

        internal static IntPtr GetEddlObject(IntPtr hEddRoot, string name)
        {
            lock (s_Lock)
            {
                EngineAttribute attribute = FindAttribute(EddlObject(hEddRoot) as EngineObject, name);
                return attribute == null ? IntPtr.Zero : EddlHandle(attribute);
            }
        }

        internal static object GetEddlAttribute(IntPtr hEddlObject, bool fileName)
        {
            lock (s_Lock)
            {
                object item = EddlObject(hEddlObject);
                if (fileName)
                {
                    return (item as EngineObject)?.File;
                }
                return (item as EngineAttribute)?.Type;
            }
        }

        internal static object GetCatalogAttribute(string catalogPath, string attribute)
        {
            lock (s_Lock)
            {
                return s_Catalog.TryGetValue(catalogPath + "|" + attribute, out string value) ? value : null;
            }
        }

        private static EngineObject Find(uint hEddObject)
        {
            lock (s_Lock)
            {
                return s_Objects.TryGetValue(hEddObject, out EngineObject obj) ? obj : null;
            }
        }

        private static EngineAttribute FindAttribute(EngineObject obj, string identifier)
        {
            return (obj != null && identifier != null && obj.Attributes.TryGetValue(identifier, out EngineAttribute attribute)) ? attribute : null;
        }

        private static IntPtr EddlHandle(object item)
        {
            int index = s_EddlObjects.IndexOf(item);
            if (index < 0)
            {
                s_EddlObjects.Add(item);
                index = s_EddlObjects.Count - 1;
            }
            return new IntPtr(index + 1);
        }

        private static object EddlObject(IntPtr handle)
        {
            int index = handle.ToInt32() - 1;
            return (index >= 0 && index < s_EddlObjects.Count) ? s_EddlObjects[index] : null;
        }

        private static CultureInfo InterfaceCulture()
        {
            try
            {
                return s_Settings.TryGetValue("GUI_Language", out object language) && language != null
                    ? new CultureInfo(language.ToString()) : CultureInfo.InvariantCulture;
            }
            catch (ArgumentException)
            {
                return CultureInfo.InvariantCulture;
            }
        }

        #endregion

        #region Communication

        public static int EDD_IdentCheck(uint hEddObject, mEDD_IDENTCHECKMODE mode, ref int notForwarded)
        {
            EngineObject obj = Find(hEddObject);
            if (obj == null)
            {
                return c_ErrorNotFound;
            }
            obj.Connected = obj.Answers;
            return obj.Answers ? 0 : c_ErrorNoAnswer;
        }

        public static int EDD_Diagnosis(uint hEddObject)
        {
            EngineObject obj = Find(hEddObject);
            if (obj == null)
            {
                return c_ErrorNotFound;
            }
            return obj.Answers ? 0 : c_ErrorNoAnswer;
        }

        public static int EDD_ResetTransferLocks(uint hEddObject)
        {
            return Find(hEddObject) == null ? c_ErrorNotFound : 0;
        }

        /// <summary>Starts one read of the identifiers, done off the caller's thread.</summary>
        public static int EDD_StartRead(uint hEddObject, List<string> identifiers, int count, DLG_CallbackRead callback, ref int orderId)
        {
            return StartOrder(hEddObject, identifiers, -1, callback, ref orderId);
        }

        /// <summary>Starts reading the identifiers every cycleTime ms until the order is stopped.</summary>
        public static int EDD_StartCyclicRead(uint hEddObject, List<string> identifiers, int cycleTime, ref int orderId, DLG_CallbackRead callback)
        {
            return StartOrder(hEddObject, identifiers, Math.Max(cycleTime, 1), callback, ref orderId);
        }

        public static int EDD_StopRead(uint hEddObject, int orderId)
        {
            return StopOrder(orderId);
        }

        public static int EDD_StopCyclicRead(int orderId)
        {
            return StopOrder(orderId);
        }

        /// <summary>Writes the attributes' values to the device, on the caller's thread.</summary>
        public static int EDD_CommSyncWrite(uint hEddObject, List<string> identifiers, int count)
        {
            EngineObject obj = Find(hEddObject);
            if (obj == null)
            {
                return c_ErrorNotFound;
            }
            if (!obj.Answers)
            {
                Broken(obj, identifiers);
                return c_ErrorNoAnswer;
            }
            return Transfer(obj, identifiers, mEDD_COMMUNICATIONSTATE.EDD_COMMUNICATIONSTATE_PERFORM_DOWNLOAD, attribute =>
            {
                attribute.DeviceValues = new[] { attribute.Value };
                attribute.NextDeviceValue = 0;
                return false;
            });
        }

        private static int StartOrder(uint hEddObject, List<string> identifiers, int cycleTime, DLG_CallbackRead callback, ref int orderId)
        {
            EngineObject obj = Find(hEddObject);
            if (obj == null)
            {
                return c_ErrorNotFound;
            }
            var order = new ReadOrder { Handle = hEddObject, Identifiers = new List<string>(identifiers), CycleTime = cycleTime, Callback = callback };
            if (!obj.Answers)
            {
                ThreadPool.QueueUserWorkItem(state => Broken(obj, order.Identifiers));
                return c_ErrorNoAnswer;
            }
            lock (s_Lock)
            {
                order.Id = ++s_LastOrderId;
                s_Orders.Add(order.Id, order);
            }
            orderId = order.Id;
            var thread = new Thread(() => RunOrder(order)) { IsBackground = true, Name = "EddOM read " + order.Id };
            thread.Start();
            return 0;
        }

        private static int StopOrder(int orderId)
        {
            lock (s_Lock)
            {
                if (!s_Orders.TryGetValue(orderId, out ReadOrder order))
                {
                    return c_ErrorNotFound;
                }
                s_Orders.Remove(orderId);
                order.Stop.Set();
                return 0;
            }
        }

        private static void RunOrder(ReadOrder order)
        {
            do
            {
                EngineObject obj = Find(order.Handle);
                if (obj == null || !obj.Answers)
                {
                    if (obj != null)
                    {
                        Broken(obj, order.Identifiers);
                    }
                }
                else if (ReadOnce(obj, order) >= 0 && !order.Stop.WaitOne(0) && order.Callback != null)
                {
                    DLG_CallbackRead callback = order.Callback;
                    Raise(() => callback(order.Handle, order.Id));
                }
            }
            while (order.CycleTime > 0 && !order.Stop.WaitOne(order.CycleTime));
            lock (s_Lock)
            {
                s_Orders.Remove(order.Id);
            }
        }

        /// <summary>Copies the device's next values into the attributes and raises the notifications.</summary>
        private static int ReadOnce(EngineObject obj, ReadOrder order)
        {
            obj.Connected = true;
            return Transfer(obj, order.Identifiers, mEDD_COMMUNICATIONSTATE.EDD_COMMUNICATIONSTATE_PERFORM_UPLOAD, attribute =>
            {
                attribute.Value = attribute.DeviceValues[attribute.NextDeviceValue % attribute.DeviceValues.Length];
                attribute.NextDeviceValue = (attribute.NextDeviceValue + 1) % attribute.DeviceValues.Length;
                bool wasBroken = (attribute.Status & (ushort)EDD_ATTRIBUTESTATUS.EDD_STATUS_COMMUNICATION_BROKEN) != 0;
                attribute.Status = (ushort)(attribute.Status & ~(ushort)EDD_ATTRIBUTESTATUS.EDD_STATUS_COMMUNICATION_BROKEN);
                return wasBroken;
            }, order);
        }

        /// <summary>
        /// Runs a transfer step by step, one identifier a step, reporting the progress; an abort
        /// answered by the user interface stops it with an error.
        /// </summary>
        private static int Transfer(EngineObject obj, List<string> identifiers, mEDD_COMMUNICATIONSTATE state,
            Func<EngineAttribute, bool> step, ReadOrder order = null)
        {
            int total = identifiers.Count;
            for (int performed = 0; performed <= total; performed++)
            {
                if (ReportProgress(obj.Handle, total, performed, state) == mEDD_PROGRESSSTATE.mEDD_PROGRESSSTATE_ABORT && performed < total)
                {
                    ReportProgress(obj.Handle, total, total, state);
                    return c_ErrorAborted;
                }
                if (performed == total)
                {
                    break;
                }
                if (order != null && order.Stop.WaitOne(0))
                {
                    // A stopped read reports its last step, as an aborted one does, so its progress ends.
                    ReportProgress(obj.Handle, total, total, state);
                    break;
                }
                string identifier = identifiers[performed];
                bool statusChanged;
                lock (s_Lock)
                {
                    EngineAttribute attribute = FindAttribute(obj, identifier);
                    if (attribute == null)
                    {
                        continue;
                    }
                    statusChanged = step(attribute);
                }
                // The simulated device takes this long to answer for each identifier.
                Thread.Sleep(obj.StepTime);
                if (state == mEDD_COMMUNICATIONSTATE.EDD_COMMUNICATIONSTATE_PERFORM_UPLOAD)
                {
                    foreach (var handler in Handlers(s_AttributesChanged))
                    {
                        Raise(() => handler(obj.Handle, identifier));
                    }
                }
                if (statusChanged)
                {
                    foreach (var handler in Handlers(s_StatusChanged))
                    {
                        Raise(() => handler(obj.Handle, identifier));
                    }
                }
            }
            return 0;
        }

        private static mEDD_PROGRESSSTATE ReportProgress(uint hEddObject, int total, int performed, mEDD_COMMUNICATIONSTATE state)
        {
            mEDD_PROGRESSSTATE progressState = mEDD_PROGRESSSTATE.mEDD_PROGRESSSTATE_CONTINUE;
            foreach (var handler in Handlers(s_CommunicationProgress))
            {
                Raise(() => handler(hEddObject, total, performed, state, 0, ref progressState));
            }
            return progressState;
        }

        /// <summary>Marks the attributes as broken and raises the status notifications of a silent device.</summary>
        private static void Broken(EngineObject obj, List<string> identifiers)
        {
            obj.Connected = false;
            foreach (string identifier in identifiers)
            {
                lock (s_Lock)
                {
                    EngineAttribute attribute = FindAttribute(obj, identifier);
                    if (attribute == null)
                    {
                        continue;
                    }
                    attribute.Status |= (ushort)EDD_ATTRIBUTESTATUS.EDD_STATUS_COMMUNICATION_BROKEN;
                }
                foreach (var handler in Handlers(s_StatusChanged))
                {
                    Raise(() => handler(obj.Handle, identifier));
                }
            }
            foreach (var handler in Handlers(s_CommunicationStatus))
            {
                Raise(() => handler(obj.Handle, mEDD_COMMUNICATIONSTATE.COMM_OFF));
            }
        }

        #endregion
    }
}
