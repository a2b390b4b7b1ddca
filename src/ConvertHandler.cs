/*
 * Parses a string as a 32-bit integer. When the text is null, not numeric or out of range, it logs
 * the exception and returns 0.
 */
using System;
using System.Windows.Threading;

namespace TelneRex
{
    class ConvertHandler
    {
        public int StringIntoInt(string sValue)
        {
            ErrorHandler error = new ErrorHandler();
            int iValue = 0;

            try
            {
                iValue = Int32.Parse(sValue);
            }
            catch (Exception ex)
            {
                error.ErrorInEventLogRelease("ConvertHandler", ex);
            }

            return iValue;
        }
    }
}
