using System;

namespace Siemens.Automation.Pdm.UI.Basics.DataProvider
{
    /// <summary>
    /// The archived process values of one variable.
    /// </summary>
    public class Archive : DataBuffer
    {
        /// <summary>
        /// Creates the archive of a variable holding at most bufferSize values.
        /// </summary>
        public Archive(string variableName, int bufferSize, string unit)
            : base(bufferSize)
        {
            VariableName = variableName;
            Unit = unit;
        }

        public string VariableName { get; }

        public string Unit { get; set; }

        /// <summary>
        /// Number of values the archive holds at most.
        /// </summary>
        public int BufferSize
        {
            get { return (int)Capacity; }
        }

        /// <summary>
        /// Gets the values of a time range, reduced to at most maxNumberOfData points.
        /// </summary>
        public bool GetData(DateTime timeBegin, DateTime timeEnd, long maxNumberOfData, out ProcessValueOut[] procValues, out int flags)
        {
            return GetDataArray(timeBegin, timeEnd, maxNumberOfData, out procValues, out flags);
        }

        /// <summary>
        /// Gets the values of a time range, reduced to at most maxNumberOfData points, with their number.
        /// </summary>
        public bool GetData(DateTime timeBegin, DateTime timeEnd, long maxNumberOfData, out long numberOfData,
            out ProcessValueOut[] procValues, out int flags)
        {
            return GetDataArray(timeBegin, timeEnd, maxNumberOfData, out numberOfData, out procValues, out flags);
        }
    }
}
