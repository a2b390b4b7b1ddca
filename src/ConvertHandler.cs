using System;
using System.Windows.Threading;

namespace TelneRex
{
    class ConvertHandler
    {
        public int StringIntoInt(string sValue)
        {
            ErrorHandler massageBox = new ErrorHandler();
            int iValue = 0;

            try
            {
                iValue = Int32.Parse(sValue);
            }
            catch (Exception ex)
            {
                massageBox.ErrorInEventLogRelease("ConvertHandler", ex);
            }

            return iValue;
        }
    }
}
