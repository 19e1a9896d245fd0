/*
 * Immutable set of texts for the rate dialog: the title, the message and three button labels.
 * Instances come only from With, and the constructor validates every field as soon as it is
 * stored, so any AppRaterData that exists holds five non-empty strings.
 */
using System;

namespace Garvotor.AppRater.Configuration
{
    public class AppRaterData
    {
        readonly string _message;
        readonly string _notNowLabel;
        readonly string _rateLaterLabel;
        readonly string _rateNowLabel;
        readonly string _title;

        private AppRaterData(string title, string message, string rateNowLabel, string rateLaterLabel, string notNowLabel)
        {
            _title = title;
            _message = message;
            _rateNowLabel = rateNowLabel;
            _rateLaterLabel = rateLaterLabel;
            _notNowLabel = notNowLabel;

            // Runs after all fields are assigned, because the checks read the fields rather than
            // the parameters.
            AssertValuesAreCorrect();
        }

        public string Title { get { return _title; } }
        public string Message { get { return _message; } }
        public string RateNowLabel { get { return _rateNowLabel; } }
        public string RateLaterLabel { get { return _rateLaterLabel; } }
        public string NotNowLabel { get { return _notNowLabel; } }

        public static AppRaterData With(string title, string message, string rateNowLabel, string rateLaterLabel, string notNowLabel)
        {
            return new AppRaterData(title, message, rateNowLabel, rateLaterLabel, notNowLabel);
        }

        void AssertValuesAreCorrect()
        {
            // Fields are checked in declaration order and the first null or empty one throws, so
            // if both title and message are empty, only title is reported.
            if (string.IsNullOrEmpty(_title))
                ThrowArgumentExceptionOf("title");
            if (string.IsNullOrEmpty(_message))
                ThrowArgumentExceptionOf("message");
            if (string.IsNullOrEmpty(_rateNowLabel))
                ThrowArgumentExceptionOf("rateNowLabel");
            if (string.IsNullOrEmpty(_rateLaterLabel))
                ThrowArgumentExceptionOf("rateLaterLabel");
            if (string.IsNullOrEmpty(_notNowLabel))
                ThrowArgumentExceptionOf("notNowLabel");
        }

        void ThrowArgumentExceptionOf(string paramName)
        {
            // The exception's ParamName is the field name, for example rateNowLabel, which matches
            // the factory parameter.
            throw new ArgumentException("{" + paramName + "} cannot be null or empty.", paramName);
        }
    }
}
