using System;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
    public class FormatUtility
    {
        public static readonly string ScientificNotationFormatString = "#.00e+00";
        public static readonly string ScientificNotation4digitsFormatString = "#.000e+00";
        protected const int SciNotationLimit = 6;

        public FormatUtility()
        {
        }

        /// <summary>
        /// Formats a double rounding to specified decimal places, e.g. 1.10 to 2 decimal places = 1.10
        /// </summary>
        /// <param name="data"></param>
        /// <param name="decimalPlaces"></param>
        /// <returns></returns>
        public static string FormatDecimalPlaces(double data, int decimalPlaces)
        {
            string formatString = "F" + decimalPlaces.ToString();
            return data.ToString(formatString);
        }

        /// <summary>
        /// Formats a double to specified significant digits, e.g. 1.10 to 2 
        /// significant digits = 1.1
        /// </summary>
        /// <param name="data"></param>
        /// <param name="sigDigits"></param>
        /// <returns></returns>
        public static string FormatSignificantDigits(double data, int sigDigits)
        {
            // determine if number fits within int, otherwise format using sci notation
            if (data >= System.Int32.MaxValue || data <= System.Int32.MinValue)
            {
                return data.ToString(ScientificNotation4digitsFormatString);
            }

            int intPart = 0;
            if (data < 0)
            {
                // The value is truncated toward zero, so the integer-part digit count ignores the
                // sign.
                intPart = (int)Math.Ceiling(data);
            }
            else
            {
                intPart = (int)Math.Floor(data);
            }

            int intNumSigDigits = 0;
            if (intPart == 0)
            {
                // With no integer part, every requested digit becomes a decimal place, for example
                // 0.01234 to 4 digits gives "0.0123", since leading zeros count.
                intNumSigDigits = 0;
            }
            else if (intPart < 0)
            {
                intNumSigDigits = Math.Abs(intPart).ToString().Length;
            }
            else
            {
                intNumSigDigits = intPart.ToString().Length;
            }

            // This can be zero or negative when the integer part has at least as many digits as
            // requested. The loop then adds none, and the value is rounded to a whole number:
            // 123456.7 to 4 digits gives "123457".
            int decimalPlaces = sigDigits - intNumSigDigits;

            // build format string
            string formatString = "0.";
            for (int ii = 0; ii < decimalPlaces; ii++)
            {
                formatString += "0";
            }

            // The format uses the current culture, so the decimal separator follows the user's
            // locale.
            return data.ToString(formatString);
        }

        public static string FormatScientificNotation(double data)
        {
            return data.ToString(ScientificNotationFormatString);
        }

        public static string FormatLightReading(double data)
        {
            string result = FormatUtility.FormatDecimalPlaces(data, 0);
            // Whole-number readings longer than six characters, sign included, switch to
            // scientific notation with two decimals.
            if (result.Length > SciNotationLimit)
            {
                result = FormatUtility.FormatScientificNotation(data);
            }
            return result;
        }
    } // end class FormatUtilities
}
