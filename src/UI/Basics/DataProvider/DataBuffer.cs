using System;
using System.Collections;
using System.Collections.Generic;
using EddOMApiWrapper = Siemens.Automation.Edd.Base.EddOMApiWrapper;

using Siemens.Automation.Edd.Base.TraceWrapper;

namespace Siemens.Automation.Pdm.UI.Basics.DataProvider
{
    /// <summary>
    /// Fixed-size ring buffer of process values. Writes are kept in time order, so the stored
    /// timestamps are expected to rise from the oldest to the newest entry; the binary searches
    /// depend on this order.
    /// </summary>
    public class DataBuffer
    {
        /// <summary>
        /// Capacity must be positive: every slot is allocated up front, and SetAt wraps its index
        /// when it reaches Capacity.
        /// </summary>
        public DataBuffer(long capacity)
        {
            Capacity = capacity;
            m_AProcessValue = new ProcessValue[Capacity];
        }

        /// <summary>
        /// Never changes after construction. The backing array always has exactly this many slots.
        /// </summary>
        public long Capacity { get; }

        /// <summary>
        /// Number of valid entries. It grows by one per write until it reaches Capacity and then
        /// stays there while older values are overwritten.
        /// </summary>
        public long Count { get; private set; }

        /// <summary>
        /// BeginTime and EndTime index with -1 when Count is 0, so read them only after at least
        /// one value has been written.
        /// </summary>
        public DateTime BeginTime
        {
            get { return m_AProcessValue[FirstIndex].TimeStamp; }
        }
        public DateTime EndTime
        {
            get { return m_AProcessValue[LastIndex].TimeStamp; }
        }

        public void SetData(DateTime timeStamp, double value, EddOMApiWrapper.EDD_ATTRIBUTESTATUS status)
        {
            //Truncate sub-millisecond ticks to fix Ms between tuples(e.g 5000, 5002, 5000, 5002)
            timeStamp = Convert.ToDateTime(timeStamp.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            // Both branches store the value in the same way.
            if (m_NextIndex < 2 && !m_BufferOverflow)
            {
                m_NextIndex = SetAt(m_NextIndex, timeStamp, value, status);
                return;
            }

            m_NextIndex = SetAt(m_NextIndex, timeStamp, value, status);
        }

        /// <summary>
        /// Fill process value into buffer
        /// </summary>
        private long SetAt(long index, DateTime timeStamp, double value, EddOMApiWrapper.EDD_ATTRIBUTESTATUS status)
        {
            // Writes into slot index, then moves the write position forward and wraps it. Example:
            // with Capacity 5, the seventh write goes into slot 1 and m_NextIndex becomes 2.
            long i = index;
            m_AProcessValue[i].TimeStamp = timeStamp;
            m_AProcessValue[i].Value = value;
            m_AProcessValue[i].Status = status;
            Count++;
            // Once the last slot is written and the write position wraps, Count stays at
            // Capacity and m_BufferOverflow stays set until Clear. FirstIndex and LastIndex
            // depend on that flag.
            if (Count >= Capacity)
            {
                //Buffer overflow
                Count = Capacity;
                m_BufferOverflow = true;
            }
            i++;
            if (i == Capacity)
            {
                i = 0;
            }

            m_NextIndex = i;

            return m_NextIndex;
        }

        /// <summary>
        /// Resets the buffer to empty. Count 0 makes FirstIndex and LastIndex return -1 again.
        /// </summary>
        public void Clear()
        {
            Array.Clear(m_AProcessValue, 0, m_AProcessValue.Length);
            m_NextIndex = 0;
            Count = 0;
            m_BufferOverflow = false;
        }


        /// <summary>
        /// Returns false with MinValue and NaN when the buffer is empty; otherwise returns the most
        /// recently written value.
        /// </summary>
        public bool GetLastData(out DateTime timeStamp, out double value)
        {
            if (LastIndex < 0)
            {
                //No Data in Buffer
                timeStamp = DateTime.MinValue;
                value = double.NaN;
                return false;
            }

            ProcessValue pcv = m_AProcessValue[LastIndex];
            timeStamp = pcv.TimeStamp;
            value = pcv.Value;

            return true;

        }

        /// <summary>
        /// Returns the stored values whose times fall in [timeBegin, timeEnd]. The range is first
        /// clipped to the buffered time span. Returns false for an empty or reversed range, an
        /// empty buffer or a non-positive maxNumberOfData. An empty array with true means no stored
        /// value matched.
        /// </summary>
        public bool GetDataArray(DateTime timeBegin, DateTime timeEnd, long maxNumberOfData,
                                                    out ProcessValueOut[] procValuesReduced, out int flags)
        {

            CTraceWrapper.TraceMessage(mEDD_Trace_Level.EDD_UI_TRACE_MAX_DETAIL, mEDD_Trace_FunctionType.EDD_UI_TRACEFLAG_DATAPROVIDERDATABUFFER, c_StrModuleName, "DataBuffer.GetDataArray",
                                        "TimeBegin: {0} TimeEnd: {1} MaxNumberOfValues: {2}", DateTime2String(timeBegin), DateTime2String(timeEnd), maxNumberOfData);
            bool bResult;
            DateTime timeBeginModified = timeBegin;
            DateTime timeEndModified = timeEnd;
            procValuesReduced = null;
            flags = 0;

            if (timeBegin.CompareTo(timeEnd) >= 0)
            {
                return false;
            }
            if ((FirstIndex == -1) || (LastIndex == -1))
            {
                return false;
            }
            // Beobachtungsbeginnzeitpunkt
            // wenn timeBegin kleiner ist als der 
            // Zeitpunkt des ersten Wertes im Datenarray wird 
            // der Beobachtungsbeginnzeitpunkt auf den Zeitpunkt
            // des ersten Wertes gesetzt, um den Graphen ab dem
            // ersten Wert zu zeichnen
            if (maxNumberOfData <= 0)
            {
                return false;
            }
            DateTime procValuesFirstTime = m_AProcessValue[FirstIndex].TimeStamp;
            DateTime procValuesLastTime = m_AProcessValue[LastIndex].TimeStamp;
            // The requested range is clipped to the buffered data, so the chart starts at the
            // first value and ends at the last one.
            if (timeBegin.CompareTo(procValuesFirstTime) < 0)
            {
                timeBeginModified = procValuesFirstTime;
            }
            if (timeEnd.CompareTo(procValuesLastTime) > 0)
            {
                timeEndModified = procValuesLastTime;
            }

            if (timeBeginModified > timeEndModified)
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.EDD_UI_TRACE_IMPORTANT, mEDD_Trace_FunctionType.EDD_UI_TRACEFLAG_DATAPROVIDERDATABUFFER, c_StrModuleName, "DataBuffer.GetDataArray",
                                          " No data in the time interval (TimeFrom > TimeTo) TimeFrom={0} TimeTo={1} ", DateTime2String(timeBeginModified), DateTime2String(timeEndModified));
                return false;
            }


            /*Bugfix: TIAPDTIA-158071
             *Instead of using maxNumberOfData and the set timebegin end, the real returned process values are used to perform the
             *reduction. Otherwise, it could happen that the number of process values is passed by that are actually not returned.
             *This happens for example, if trend data is not moved. After pressing forward button the new time begin and end are 
             *calculated with overlap for missing values to create trend data with complete axe. This cound lead to a new time interval, 
             *where the process values in buffer in none. The number of the returned datapoints would be 0 even though there would 
             *be many datapoints available. Therefore independent from pressed buttons the real returned datapoints are used to create 
             *new view.
             */
            ProcessValue[] procValues;
            bResult = GetDataFromInterval(timeBeginModified, timeEndModified, out procValues, out flags);
            if (bResult)
            {
                if (procValues.Length != 0)
                {
                    bResult = GetOutputValues(procValues, timeBeginModified, timeEndModified, out procValuesReduced);
                }
                else
                {
                    procValuesReduced = new ProcessValueOut[0];
                }
            }

            return bResult;
        }


        /// <summary>
        /// Same as the overload above, and also reports numberOfData: maxNumberOfData scaled by the
        /// share of the requested range that remains after clipping.
        /// </summary>
        public bool GetDataArray(DateTime timeBegin, DateTime timeEnd, long maxNumberOfData, out long numberOfData,
                                                    out ProcessValueOut[] procValuesReduced, out int flags)
        {

            CTraceWrapper.TraceMessage(mEDD_Trace_Level.EDD_UI_TRACE_MAX_DETAIL, mEDD_Trace_FunctionType.EDD_UI_TRACEFLAG_DATAPROVIDERDATABUFFER, c_StrModuleName, "DataBuffer.GetDataArray",
                                        "TimeBegin: {0} TimeEnd: {1} MaxNumberOfValues: {2}", DateTime2String(timeBegin), DateTime2String(timeEnd), maxNumberOfData);

            bool bResult;
            DateTime timeBeginModified = timeBegin;
            DateTime timeEndModified = timeEnd;
            procValuesReduced = null;
            flags = 0;
            numberOfData = 0;
            if (timeBegin.CompareTo(timeEnd) >= 0)
            {
                return false;
            }
            if ((FirstIndex == -1) || (LastIndex == -1))
            {
                return false;
            }
            // Beobachtungsbeginnzeitpunkt
            // wenn timeBegin kleiner ist als der 
            // Zeitpunkt des ersten Wertes im Datenarray wird 
            // der Beobachtungsbeginnzeitpunkt auf den Zeitpunkt
            // des ersten Wertes gesetzt, um den Graphen ab dem
            // ersten Wert zu zeichnen
            if (maxNumberOfData <= 0)
            {
                return false;
            }
            DateTime procValuesFirstTime = m_AProcessValue[FirstIndex].TimeStamp;
            DateTime procValuesLastTime = m_AProcessValue[LastIndex].TimeStamp;
            if (timeBegin.CompareTo(procValuesFirstTime) < 0)
            {
                timeBeginModified = procValuesFirstTime;
            }
            if (timeEnd.CompareTo(procValuesLastTime) > 0)
            {
                timeEndModified = procValuesLastTime;
            }

            if (timeBeginModified > timeEndModified)
            {
                CTraceWrapper.TraceMessage(mEDD_Trace_Level.EDD_UI_TRACE_IMPORTANT, mEDD_Trace_FunctionType.EDD_UI_TRACEFLAG_DATAPROVIDERDATABUFFER, c_StrModuleName, "DataBuffer.GetDataArray",
                                          " No data in the time interval (TimeFrom > TimeTo) TimeFrom={0} TimeTo={1} ", DateTime2String(timeBeginModified), DateTime2String(timeEndModified));
                return false;
            }


            // intervalInitial is never zero here, because timeBegin < timeEnd was checked above.
            TimeSpan intervalZoom = timeEndModified.Subtract(timeBeginModified);
            TimeSpan intervalInitial = timeEnd.Subtract(timeBegin);

            // Example: maxNumberOfData 100, 10 s requested and 4 s left after clipping gives 100 *
            // 4000 / 10000 = 40.
            numberOfData = Convert.ToInt32((maxNumberOfData * intervalZoom.TotalMilliseconds) / intervalInitial.TotalMilliseconds);
            /*Bugfix: TIAPDTIA-158071
             *Instead of using maxNumberOfData and the set timebegin end, the real returned process values are used to perform the
             *reduction. Otherwise, it could happen that the number of process values is passed by that are actually not returned.
             *This happens for example, if trend data is not moved. After pressing forward button the new time begin and end are 
             *calculated with overlap for missing values to create trend data with complete axe. This cound lead to a new time interval, 
             *where the process values in buffer in none. The number of the returned datapoints would be 0 even though there would 
             *be many datapoints available. Therefore independent from pressed buttons the real returned datapoints are used to create 
             *new view.
             */
            ProcessValue[] procValues;
            bResult = GetDataFromInterval(timeBeginModified, timeEndModified, out procValues, out flags);
            if (bResult)
            {
                if (procValues.Length != 0)
                {
                    bResult = GetOutputValues(procValues, timeBeginModified, timeEndModified, out procValuesReduced);
                }
                else
                {
                    procValuesReduced = new ProcessValueOut[0];
                }
            }

            return bResult;
        }

        /// <summary>
        /// Turns raw values into output points with ValueMin and ValueMax both set to the single
        /// value. Returns false for null or empty input. For a single value outside [timeFrom,
        /// timeTo] it returns true but leaves outputValues null.
        /// </summary>
        public static bool GetOutputValues(ProcessValue[] processValues, DateTime timeFrom, DateTime timeTo, out ProcessValueOut[] outputValues)
        {
            outputValues = null;

            if (processValues == null)
            {
                return false;
            }
            if (processValues.Length == 0)
            {
                return false;
            }

            if (processValues.Length == 1)
            {
                if (timeFrom.CompareTo(processValues[0].TimeStamp) <= 0 &&
                    timeTo.CompareTo(processValues[0].TimeStamp) >= 0)
                {
                    outputValues = new ProcessValueOut[1];
                    // same value for all three time points
                    outputValues[0].SetProcessValue(processValues[0].TimeStamp, processValues[0].Value,
                        processValues[0].Value, processValues[0].Status);
                }
                return true;
            }

            outputValues = new ProcessValueOut[processValues.Length];
            for (int i = 0; i < processValues.Length; i++)
            {
                // same value for all three time points
                outputValues[i].SetProcessValue(processValues[i].TimeStamp, processValues[i].Value,
                    processValues[i].Value, processValues[i].Status);
            }
            return true;
        }

        /// <summary>
        /// Binary search over a time-sorted segment for the first index whose timestamp is &gt;=
        /// timeBegin. minIndex is the lowest slot of the segment; it is checked directly, so
        /// medianIndex - 1 is never read below it.
        /// </summary>
        private bool FindFirst(long startIndex, long endIndex, long minIndex, DateTime timeBegin, out long foundIndex)
        {
            if (startIndex == minIndex)
            {
                if (m_AProcessValue[startIndex].TimeStamp >= timeBegin)
                {
                    foundIndex = minIndex;
                    return true;
                }
            }

            // Integer midpoint. Once startIndex and medianIndex meet, only endIndex is left to look
            // at, instead of recursing on the same range forever.
            long medianIndex = (startIndex + endIndex) / 2;
            foundIndex = medianIndex;

            // medianIndex is in the valid time range ?
            if (m_AProcessValue[medianIndex].TimeStamp >= timeBegin)
            {
                // preserving index is before the valid time range ?
                if (m_AProcessValue[medianIndex - 1].TimeStamp < timeBegin)
                {
                    // we have found the value
                    foundIndex = medianIndex;
                    return true;
                }

                if (startIndex == medianIndex)
                {
                    foundIndex = startIndex;
                    return true;
                }
                return FindFirst(startIndex, medianIndex, minIndex, timeBegin, out foundIndex);
            }

            if (startIndex == medianIndex)
            {
                foundIndex = endIndex;
                return m_AProcessValue[endIndex].TimeStamp >= timeBegin;
            }

            return FindFirst(medianIndex, endIndex, minIndex, timeBegin, out foundIndex);
        }

        /// <summary>
        /// Mirror of FindFirst: the last index whose timestamp is &lt;= timeEnd. maxIndex is
        /// checked first, so medianIndex + 1 stays within the segment.
        /// </summary>
        bool FindLast(long startIndex, long endIndex, long maxIndex, DateTime timeEnd, out long foundIndex)
        {
            if (endIndex == maxIndex)
            {
                if (m_AProcessValue[endIndex].TimeStamp <= timeEnd)
                {
                    foundIndex = endIndex;
                    return true;
                }
            }

            long medianIndex = (startIndex + endIndex) / 2;
            foundIndex = medianIndex;

            // medianIndex is in the valid time range ?
            if (m_AProcessValue[medianIndex].TimeStamp <= timeEnd)
            {
                // medianIndex + 1 is after the valid time range ?
                if (m_AProcessValue[medianIndex + 1].TimeStamp > timeEnd)
                {
                    // we have found the value
                    foundIndex = medianIndex;
                    return true;
                }

                if (startIndex == medianIndex)
                {
                    foundIndex = endIndex;
                    return true;
                }
                return FindLast(medianIndex, endIndex, maxIndex, timeEnd, out foundIndex);
            }

            if (startIndex == medianIndex)
            {
                return false;
            }

            return FindLast(startIndex, medianIndex, maxIndex, timeEnd, out foundIndex);
        }

        /// <summary>
        /// After a wrap, the values lie in two time-sorted runs: [m_NextIndex, Capacity-1] holds
        /// the older ones and [0, m_NextIndex-1] the newer ones. Each run is searched separately,
        /// and the results are appended oldest first.
        /// </summary>
        private bool GetDataFromInterval(DateTime timeBegin, DateTime timeEnd,
                                        out ProcessValue[] procValues, out int flagCompression)
        {
            flagCompression = 0;
            procValues = null;
            // -1 when the write position has just wrapped to 0; in that case the newer run is
            // empty and its search is skipped.
            long newerRunEnd = m_NextIndex - 1;
            //note: if buffer ovrflow maximum index at maxSize
            long olderRunBegin = (m_BufferOverflow) ? m_NextIndex : 0;
            long maxIndex = Capacity - 1;
            if (m_AProcessValue[LastIndex].TimeStamp < timeBegin)
            {
                // interval is after the buffer end
                return false;
            }
            if (m_AProcessValue[FirstIndex].TimeStamp > timeEnd)
            {
                // interval is before the buffer begin
                return false;
            }

            long foundEnd;
            long foundBegin;
            bool bRetVal;
            List<ProcessValue> valueAsList = new List<ProcessValue>();
            // Search from NextIndex to the Buffer end.
            // It is possible, because the buffer is OVERFLOW  (the ideal case)
            if (m_BufferOverflow)
            {
                foundEnd = maxIndex;
                bRetVal = FindFirst(olderRunBegin, maxIndex, olderRunBegin, timeBegin, out foundBegin);
                if (bRetVal)
                {
                    // Widens the result by one stored value before the range, so the line drawn
                    // into the visible area starts outside it.
                    if (foundBegin > olderRunBegin)
                    {
                        // 235244: Show value before the zoom area if available
                        foundBegin--;
                    }
                    bRetVal = FindLast(foundBegin, maxIndex, maxIndex, timeEnd, out foundEnd);
                }
                if (bRetVal)
                {
                    for (long cnt = foundBegin; cnt <= foundEnd; cnt++)
                    {
                        valueAsList.Add(m_AProcessValue[cnt]);
                    }
                }
            }
            // Search from the index 0 to the NextIndex of Buffer.
            // it is the case when buffer is not fully filled at the moment
            if (newerRunEnd >= 0)
            {
                foundEnd = newerRunEnd;
                bRetVal = FindFirst(0, newerRunEnd, 0, timeBegin, out foundBegin);
                if (bRetVal)
                {
                    if (foundBegin > 0)
                    {
                        // 235244: Show value before the zoom area if available
                        foundBegin--;
                    }
                    bRetVal = FindLast(foundBegin, newerRunEnd, newerRunEnd, timeEnd, out foundEnd);
                }
                if (bRetVal)
                {
                    // Widens the result by one value after the range, but only within the newer
                    // run.
                    if (foundEnd < newerRunEnd)
                    {
                        // 235244: Show value after the zoom area if available
                        foundEnd++;
                    }
                    for (long cnt = foundBegin; cnt <= foundEnd; cnt++)
                    {
                        valueAsList.Add(m_AProcessValue[cnt]);
                    }
                }
            }

            procValues = valueAsList.ToArray();

            return true;
        }

        /// <summary>
        /// Slot of the oldest value: 0 until the buffer wraps, then the next write position, which
        /// holds the oldest entry. -1 when empty.
        /// </summary>
        private long FirstIndex
        {
            get
            {
                if (Count == 0)
                {
                    return -1;
                }
                return m_BufferOverflow ? m_NextIndex : 0;
            }
        }


        /// <summary>
        /// Slot of the newest value: the slot just before the write position, wrapping to
        /// Capacity-1. Example: m_NextIndex 0 after a wrap gives Capacity-1.
        /// </summary>
        private long LastIndex
        {
            get
            {
                if (Count == 0)
                {
                    return -1;
                }
                if (m_BufferOverflow)
                {
                    long lastIndex = m_NextIndex - 1;
                    if (lastIndex < 0)
                    {
                        lastIndex = Capacity - 1;
                    }
                    return lastIndex;
                }
                return Count - 1;
            }
        }

        /// <summary>
        /// Millisecond format, the same one SetData uses to truncate timestamps.
        /// </summary>
        public static string DateTime2String(DateTime myDateTime)
        {
            return myDateTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }


        private readonly ProcessValue[] m_AProcessValue;
        private long m_NextIndex; // only in buffer with last index
        private bool m_BufferOverflow; // bufferoverflow only in FIFO-Buffer

        private const string c_StrModuleName = "DataProvider";

    }

    /// <summary>
    /// ValueMin and ValueMax allow a point to carry a range; GetOutputValues always sets both to
    /// the same value.
    /// </summary>
    public struct ProcessValueOut
    {
        public ProcessValueOut(DateTime timeStamp, double valueMin, double valueMax, EddOMApiWrapper.EDD_ATTRIBUTESTATUS status)
        {
            TimeStamp = timeStamp;
            ValueMin = valueMin;
            ValueMax = valueMax;
            Status = status;
        }
        public void SetProcessValue(DateTime timeStamp, double valueMin, double valueMax, EddOMApiWrapper.EDD_ATTRIBUTESTATUS status)
        {
            TimeStamp = timeStamp;
            ValueMin = valueMin;
            ValueMax = valueMax;
            Status = status;
        }
        public DateTime TimeStamp { get; set; }
        public double ValueMin { get; set; }
        public double ValueMax { get; set; }
        public EddOMApiWrapper.EDD_ATTRIBUTESTATUS Status { get; set; }
    }

    public struct ProcessValue
    {
        public ProcessValue(DateTime timeStamp, Double value, EddOMApiWrapper.EDD_ATTRIBUTESTATUS status)
        {
            TimeStamp = timeStamp;
            Value = value;
            Status = status;
        }
        public DateTime TimeStamp { get; set; }
        public double Value { get; set; }
        public EddOMApiWrapper.EDD_ATTRIBUTESTATUS Status { get; set; }
    }

    /// <summary>
    /// Bit flags, so they can be combined with OR.
    /// </summary>
    public enum EnumResultFlags
    {
        NONE = 0x0000,
        YMIN_YMAX_NOT_EQUAL = 0x0001,
        DATASET_REDUCED = 0x0002
    };


    /// <summary>
    /// Orders boxed ProcessValue items by timestamp. Any other type causes an InvalidCastException.
    /// </summary>
    class ProcessValueCompareClass : IComparer
    {
        // Sortiert die Nodes nach dem zeitlichen Verlauf
        int IComparer.Compare(object x, object y)
        {
            ProcessValue pvX = (ProcessValue)x;
            ProcessValue pvY = (ProcessValue)y;
            return DateTime.Compare(pvX.TimeStamp, pvY.TimeStamp);
        }
    }
}
