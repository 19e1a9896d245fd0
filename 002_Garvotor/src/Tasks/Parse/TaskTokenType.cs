/*
 * Token kinds for the task text format: literals, punctuation, comment markers, end of input and
 * an error kind.
 */
namespace Garvotor.Tasks.Parse
{
    public enum TaskTokenType
    {
        Identifier,
        String,
        Number,
        Text,
        Assign,
        Comma,
        Colon,
        Semicolon,
        OpenBrace,
        CloseBrace,
        OpenParentheses,
        CloseParentheses,
        OpenComment,
        CloseComment,
        OpenOneLineComment,
        EOF,
        Error
    }
}
