using UnityEngine;

//There are 2 ways the charaters text and position can be modified. Modifying the character that is returned and modifying the TMP_Input field text and caret position.
namespace TMPro
{
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        // Custom text input validation function// namely a digits validation / // code backup incase: https://docs.unity3d.com/Packages/com.unity.textmeshpro@3.0/api/TMPro.TMP_InputValidator.html
        public override char Validate(ref string text, ref int pos, char ch)
        {
            //returns true if ch is a digit
            if (ch >= '0' && ch <= '9')
            {
                // The validator appends the digit itself and moves the caret, always at the end of
                // the text whatever pos was.
                text += ch;
                pos++;
                return ch;
            }
            return (char)0; // in case function doesnt return true
        }
    }
}
