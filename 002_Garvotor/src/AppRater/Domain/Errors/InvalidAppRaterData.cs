/*
 * Exception thrown when Show is called on an AppRater created without dialog texts.
 */
using System;

namespace Garvotor.AppRater.Domain.Errors
{
    public class InvalidAppRaterData : Exception
    {
        public InvalidAppRaterData(string message) : base(message)
        {
        }
    }
}
