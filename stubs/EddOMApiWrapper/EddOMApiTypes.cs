// Stand-in for the native device engine's object model API types: not the real engine.
using System;

namespace Siemens.Automation.Edd.Base.EddOMApiWrapper
{
    /// <summary>Status flags of an attribute.</summary>
    [Flags]
    public enum EDD_ATTRIBUTESTATUS : ushort
    {
        EDD_STATUS_COMMUNICATION_BROKEN = 0x0010
    }

    /// <summary>State flags of a communication.</summary>
    [Flags]
    public enum mEDD_COMMUNICATIONSTATE
    {
        COMM_OFF = 0x01,
        EDD_COMMUNICATIONSTATE_PERFORM_DOWNLOAD = 0x02,
        EDD_COMMUNICATIONSTATE_VERIFY_DOWNLOAD = 0x04,
        EDD_COMMUNICATIONSTATE_PERFORM_UPLOAD = 0x08,
        EDD_COMMUNICATIONSTATE_VERIFY_UPLOAD = 0x10
    }

    /// <summary>Mode of an ident check.</summary>
    public enum mEDD_IDENTCHECKMODE
    {
        mEDD_IDENTCHECKMODE_NORMAL = 0
    }

    /// <summary>Class of an object; 0 is no block.</summary>
    public enum mEDD_OBJECTCLASS
    {
        mEDD_CLASS_BLOCK = 1,
        mEDD_CLASS_BLOCK_DEV = 2,
        mEDD_CLASS_BLOCK_HOST = 3,
        mEDD_CLASS_BLOCK_MANAGER = 4
    }

    /// <summary>Type flags of an object.</summary>
    [Flags]
    public enum mEDD_OBJECTTYPE
    {
        mEDD_OBJECTTYPE_ABSTRACT = 0,
        mEDD_OBJECTTYPE_ONLINE = 1
    }

    /// <summary>Answer of the user interface to a progress: 0 continues, 1 aborts.</summary>
    public enum mEDD_PROGRESSSTATE
    {
        mEDD_PROGRESSSTATE_CONTINUE = 0,
        mEDD_PROGRESSSTATE_ABORT = 1
    }

    /// <summary>Result of an engine call: 0 or more is success, below 0 an error code.</summary>
    public enum mEDD_STATUS
    {
    }

    /// <summary>Raised when an attribute of an object got a new value.</summary>
    public delegate void DLG_AttributesChangedNotify(uint hEddObject, string identifier);

    /// <summary>Raised when the status of an attribute of an object changed.</summary>
    public delegate void DLG_AttributesStatusChangedNotify(uint hEddObject, string identifier);

    /// <summary>Called when a read order has been done.</summary>
    public delegate int DLG_CallbackRead(uint hEddObject, int orderId);

    /// <summary>Raised when a settings attribute changed.</summary>
    public delegate void DLG_ChangeSettingsAttributeNotify(string identifier, object value);

    /// <summary>Reports the progress of a communication.</summary>
    public delegate void DLG_CommunicationProgressNotify(uint hEddObject, int nTotalSteps, int nPerformedSteps,
        mEDD_COMMUNICATIONSTATE commState, int nRetries, ref mEDD_PROGRESSSTATE progressState);

    /// <summary>Raised when the communication state of an object changed.</summary>
    public delegate void DLG_CommunicationStatusNotify(uint hEddObject, mEDD_COMMUNICATIONSTATE commState);

    /// <summary>Reports the progress of an operation.</summary>
    public delegate void DLG_ProgressNotify(uint hEddObject, int nTotalSteps, int nPerformedSteps, string message,
        ref mEDD_PROGRESSSTATE progressState);
}
