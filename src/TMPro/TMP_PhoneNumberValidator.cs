using UnityEngine;

//There are 2 ways the charaters text and position can be modified. Modifying the character that is returned and modifying the TMP_Input field text and caret position.
namespace TMPro
{
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");

            // is this a digit ?
            if (ch >= '0' && ch <= '9')
            {
                // Every index up to the current length is visited, but only the case equal to the
                // length changes text; earlier cases just rewrite pos, so the last one decides the
                // caret.
                int length = text.Length;

                for (int i = 0; i < length + 1; i++) // +1 instead of +0 to get a zero-caret iteration index into the switch
                {
                    switch (i)
                    {
                        // Typing 5, 1, 2, 3 from empty gives "(5", "(51", "(512) " and "(512) 3",
                        // with caret 2, 3, 6 and 7.
                        case 0: //first character anf the mask should be an open bracket
                            if (i == length)
                                text = "(" + ch;
                            pos = 2;
                            break;
                        case 1: // the second should be the digit
                            if (i == length)
                                text += ch;
                            pos = 2; // position before digit i guess
                            break;
                        case 2: // the third should be the digit
                            if (i == length)
                                text += ch;
                            pos = 3;
                            break;
                        case 3: // the first character should be the close bracket
                            if (i == length)
                                text = text + ch + ") ";
                            pos = 6;
                            break;
                        // Cases 4, 5 and 9 act only if other edits left the text at that length;
                        // they add the separator the normal path inserts in one step.
                        case 4: // the second, third, and fourth characters should be digits
                            if (i == length)
                                text = text + ") " + ch;
                            pos = 7;
                            break;
                        case 5:
                            if (i == length)
                                text = text + " " + ch;
                            pos = 7;
                            break;
                        case 6:
                            if (i == length)
                                text += ch;
                            pos = 7;
                            break;
                        case 7:
                            if (i == length)
                                text += ch;
                            pos = 8;
                            break;
                        case 8: // the fifth character should be a dash
                            if (i == length)
                                text = text + ch + "-";
                            pos = 10;
                            break;
                        case 9:
                            if (i == length)
                                text = text + "-" + ch;
                            pos = 11;
                            break;
                        case 10: // the sixth, seventh, eighth, and ninth characters should be digits
                            if (i == length)
                                text += ch;
                            pos = 11;
                            break;
                        case 11:
                            if (i == length)
                                text += ch;
                            pos = 12;
                            break;
                        case 12:
                            if (i == length)
                                text += ch;
                            pos = 13;
                            break;
                        // At length 14, "(512) 345-6789", no case appends, so further digits leave
                        // the text unchanged.
                        case 13:
                            if (i == length)
                                text += ch;
                            pos = 14;
                            break;
                        default:
                            break;
                    }
                }
                // The digit is returned even when the text is full.
                return ch;
            }
            return (char)0; // not a digit
        }
    }
}
