/*
 * An immutable owner kind and id handed with each job; it has no Equals override, so equality is
 * by reference.
 */
namespace Siemens.Automation.Pdm.UI.ControlAdapter
{
    /// <summary>
    /// Who owns a job.
    /// </summary>
    public class OwnerInfo
    {
        public OwnerInfo(OwnerType ownerType, int ownerId)
        {
            OwnerType = ownerType;
            OwnerId = ownerId;
        }

        public OwnerType OwnerType { get; }

        public int OwnerId { get; }
    }
}
