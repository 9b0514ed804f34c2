/*
 * Checks an email string against a length limit and then a fixed address pattern.
 */
using System.Text.RegularExpressions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class EmailValidator
    {
        private string _email;
        private int _maxLength;

        public EmailValidator(string email, int size = 255)
        {
            _email = email;
            _maxLength = size;
        }

        /// <summary>
        /// The length must be 1 to the limit characters. The pattern accepts leading whitespace and
        /// needs a final part of at least two letters. A null email makes Regex throw.
        /// </summary>
        public bool IsValid()
        {
            var restrictMaxSize = "^.{1," + _maxLength.ToString() + "}$";
            var result = Regex.IsMatch(_email, restrictMaxSize) && Regex.Match(_email,
            @"^\s*[\w\-\+_']+(\.[\w\-\+_']+)*\@[A-Za-z0-9]([\w\.-]*[A-Za-z0-9])?\.[A-Za-z][A-Za-z\.]*[A-Za-z]$").Success;
            return result;
        }
    }
}
