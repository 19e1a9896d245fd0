/*
 * Holds one lexical token from the task tokenizer: a token type plus optional text. Punctuation
 * and comment tokens carry no text and are shared through the static readonly instances.
 * Identifiers, strings and numbers are built with the two-argument constructor so that their text
 * is kept. Both properties have private setters, so a shared instance cannot be changed by any
 * code that receives it.
 */
namespace Garvotor.Tasks.Parse
{
    public class TaskToken
    {
        public TaskToken(TaskTokenType type)
        {
            Type = type;
            Value = null;
        }

        public TaskToken(TaskTokenType type, string value)
        {
            Type = type;
            Value = value;
        }     
        
        public TaskTokenType Type { get; private set; }
        public string Value { get; private set; }     

        /// <summary>
        /// These shared instances all have a null Value; code that needs token text must read
        /// tokens built with a value.
        /// </summary>
        public static readonly TaskToken Error             = new TaskToken(TaskTokenType.Error);
        public static readonly TaskToken OpenComment       = new TaskToken(TaskTokenType.OpenComment);
        public static readonly TaskToken OpenOneLineComment = new TaskToken(TaskTokenType.OpenOneLineComment);
        public static readonly TaskToken CloseComment      = new TaskToken(TaskTokenType.CloseComment);
        public static readonly TaskToken OpenBrace         = new TaskToken(TaskTokenType.OpenBrace);
        public static readonly TaskToken CloseBrace        = new TaskToken(TaskTokenType.CloseBrace);
        public static readonly TaskToken OpenParentheses   = new TaskToken(TaskTokenType.OpenParentheses);
        public static readonly TaskToken CloseParentheses  = new TaskToken(TaskTokenType.CloseParentheses);        
        public static readonly TaskToken Semicolon         = new TaskToken(TaskTokenType.Semicolon);
        public static readonly TaskToken Colon             = new TaskToken(TaskTokenType.Colon);
        public static readonly TaskToken Comma             = new TaskToken(TaskTokenType.Comma);
        public static readonly TaskToken Assign            = new TaskToken(TaskTokenType.Assign);        
        
        /// <summary>
        /// Number carries no text here, and ParseValue reads a number's digits from Value, so a
        /// number token with digits needs the two-argument constructor.
        /// </summary>
        public static readonly TaskToken Number            = new TaskToken(TaskTokenType.Number);
    }
}
