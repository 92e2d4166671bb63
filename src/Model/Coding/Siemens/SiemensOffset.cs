using System;

namespace Cascade.Model.Coding.Siemens
{
    /// <summary>
    /// Defines a Siemens Class B/C Offset calculation
    /// </summary>
    public class SiemensOffset
    {
        #region Member Variables
        public string SiemensLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        #endregion

        #region Data Variables
        public double RegisteredFlow;

        private double offsetValue;
        private char offsetLetter;

        public double ClassWidth;
        #endregion

        #region Properties
        /// <summary>
        /// The Offset Value of this Siemens Offset
        /// </summary>
        public double OffsetValue
        {
            get
            {
                // A letter turns back into a value only when ClassWidth is non-zero. Otherwise the
                // stored value is returned, which is 0 after a letter was set.
                if (offsetLetter != '\0' && ClassWidth != 0)
                {
                    return LetterToIndex(offsetLetter) * ClassWidth;
                }

                return offsetValue;
            }
            set
            {
                // Clearing the letter makes later reads derive the letter from this value.
                offsetLetter = '\0';
                offsetValue = value;
            }
        }

        /// <summary>
        /// The Letter Representation of the Offset of this Offset
        /// </summary>
        public char OffsetLetter
        {
            get
            {
                if (offsetLetter != '\0')
                {
                    return offsetLetter;
                }
                else
                {
                    if (ClassWidth == 0)
                    {
                        return (char)73;
                    }

                    // Math.Round rounds halves to even. For example, value 0.5 with width 0.25
                    // gives index 2, and 0.625 gives 2.5, which rounds to 2.
                    int offsetIndex = (int)Math.Round(offsetValue / ClassWidth);
                    char letter = IndexToLetter(offsetIndex);
                    return letter;
                }
            }
            set
            {
                offsetLetter = value;
                // Setting a letter resets the stored value to 0, so OffsetValue then depends on
                // ClassWidth.
                offsetValue = 0;
            }
        }

        /// <summary>
        /// 1 for a negative offset, 0 otherwise; the code's two leading letters carry these signs.
        /// </summary>
        public int Sign => OffsetValue < 0 ? 1 : 0;

        /// <summary>
        /// The Offset index of this offset letter
        /// </summary>
        public int OffsetIndex
        {
            get
            {
                // This is the raw position in SiemensLetters with no 17 shift, and it is -1 when
                // no letter is set.
                int index = SiemensLetters.IndexOf(offsetLetter);
                return index;
            }
        }
        #endregion

        #region Private Helper Methods
        private char IndexToLetter(int offsetIndex)
        {
            try
            {
                // An offset index of 0 maps to position 17. An index below -17 or above 8 falls
                // outside the string and is caught below.
                return SiemensLetters[offsetIndex + 17];
            }
            catch (IndexOutOfRangeException)
            {
                return (char)73; // <-- I for Infinity
            }
        }

        private int LetterToIndex(char letter)
        {
            try
            {
                int index = SiemensLetters.IndexOf(letter);
                // This reverses IndexToLetter. A letter not found in SiemensLetters gives -1 - 17
                // = -18.
                return index - 17;
            }
            catch
            {
                return -1;
            }
        }
        #endregion
    }
}
