using System;
using System.Collections.Generic;

namespace Garvotor.Tasks.Parse
{
    internal class TaskBuffer
    {
        public string Buffer { get; private set; }
        public string FileName { get; private set; }
        public int lineNumber, colNumber;
        public int cursor;

        public TaskBuffer(string buffer,string filename)
        {
            Buffer = buffer;
            FileName = filename;
            lineNumber = 1;
            colNumber = 1;
            cursor = 0;
        }

        public char GetChar()
        {
            return Buffer[cursor];
        }

        public bool EOF()
        {
            return cursor >= Buffer.Length || GetChar() == '\0';
        }
    }

    public class TaskTokenizer
    {
        public int LastTokenLine { get; private set; }
        public int LastTokenCol { get; private set; }
        public string LastTokenFileName { get; private set; }
        public TaskToken LastToken { get; private set; }

        private const char LineEnding = '\n';
        private const char Return     = '\r';
        private const char Tab        = '\t';
        private const char Space      = ' ';
        private const char EOF        = '\0';
        private const char Quote      = '"';

        private const int TabSize = 4;

        private TaskBuffer Buffer;
        private Stack<TaskBuffer> Buffers = new Stack<TaskBuffer>();

        public TaskTokenizer(string text,string filename)
        {            
            Append(text + EOF+ "END_OF_FILE",filename);
        }

        private char GetChar()
        {
            return Buffer.GetChar();            
        }

        private bool NextChar()
        {            
            Buffer.cursor++;

            if (Buffer.EOF())
            {
                Buffers.Pop();
                if (Buffers.Count > 0)
                {
                    Buffer = Buffers.Peek();
                }
            }

            return Buffer.EOF();          
        }

        public void Append(string buffer,string fileName)
        {
            Buffers.Push(new TaskBuffer(buffer,fileName));
            Buffer = Buffers.Peek();
        }

        public TaskToken GetNext()
        {
            SkipDummyChars();


            LastTokenCol = Buffer.colNumber;
            LastTokenLine = Buffer.lineNumber;
            LastTokenFileName = Buffer.FileName;

            if (IsEOF())
            {
                LastToken = new TaskToken(TaskTokenType.EOF);
                return LastToken;
            }

            if (IsAlpha())
            {
                LastToken = GetIdentifier();
                return LastToken;
            }

            if (IsDigit())
            {
                LastToken = GetNumber();
                return LastToken;
            }

            if (IsString())
            {
                LastToken = GetString();
                return LastToken;
            }

            TaskToken op = GetOperator();

            if(op == TaskToken.OpenComment)
            {
                SkipComment();
                LastToken = GetNext();
                return LastToken;
            }
            else if (op == TaskToken.OpenOneLineComment)
            {
                SkipOneLineComment();
                LastToken = GetNext();
                return LastToken;
            }
            else
                
            {
                LastToken = op;
                return LastToken;
            }
        }                   

        private bool IsAlpha()
        {
            return IsAlpha(GetChar());
        }

        private bool IsAlpha(char ch)
        {
            return (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z');
        }

        private bool IsDigit()
        {
            return IsDigit(GetChar());
        }

        private bool IsDigit(char ch)
        {
            return (ch >= '0' && ch <= '9') || ch == '+' || ch == '-';
        }

        private bool IsEOF()
        {
            return Buffer.EOF();
        }

        private bool IsString()
        {
            return GetChar() == Quote;
        }        

        private TaskToken GetIdentifier()
        {
            var start = Buffer.cursor;

            NextChar();

            while (true)
            {
                var ch = GetChar();

                if (IsAlpha(ch) || char.IsDigit(ch) || ch == '.' || ch == '_' || ch == '-')
                {
                    NextChar();                    
                }
                else
                {
                    break;
                }
            }

            int length = Buffer.cursor - start;
            Buffer.colNumber += length;

            return new TaskToken(TaskTokenType.Identifier, Buffer.Buffer.Substring(start, length));
        }

        private TaskToken GetNumber()
        {
            var start = Buffer.cursor;
            var isFloat = false;

            NextChar();

            while (true)
            {
                var ch = GetChar();

                if (char.IsDigit(ch))
                {
                    NextChar();                    
                }
                else if(ch == '.' && !isFloat)
                {
                    isFloat = true;
                    NextChar();
                }
                else
                {
                    break;
                }
            }

            int length = Buffer.cursor - start;
            Buffer.colNumber += length;

            return new TaskToken(TaskTokenType.Number, Buffer.Buffer.Substring(start, length));
        }

        private TaskToken GetOperator()
        {
            var start = Buffer.cursor;
            TaskToken op = TaskToken.Error;

            if (GetChar() == '{')
            {
                NextChar();
                op = TaskToken.OpenBrace;                
            }
            else if (GetChar() == '}')
            {
                NextChar();
                op = TaskToken.CloseBrace;             
            }
            else if (GetChar() == '(')
            {
                NextChar();
                op = TaskToken.OpenParentheses;              
            }
            else if (GetChar() == ')')
            {
                NextChar();
                op = TaskToken.CloseParentheses;                
            }
            else if (GetChar() == ';')
            {
                NextChar();
                op = TaskToken.Semicolon;
                
            }
            else if (GetChar() == ':')
            {
                NextChar();
                op = TaskToken.Colon;
            }
            else if (GetChar() == '=')
            {
                NextChar();
                op = TaskToken.Assign;                
            }
            else if (GetChar() == ',')
            {
                NextChar();
                op = TaskToken.Comma;
            }
            else if (GetChar() == '/')
            {
                NextChar();
                if (GetChar() == '*')
                {
                    NextChar();
                    op = TaskToken.OpenComment;
                }
                else if (GetChar() == '/')
                {
                    NextChar();
                    op = TaskToken.OpenOneLineComment;
                }                
            }
            else if(GetChar() == '*')
            {
                NextChar();
                if (GetChar() == '/')
                {
                    NextChar();
                    op = TaskToken.CloseComment;
                }
            }

            Buffer.colNumber += Buffer.cursor - start;

            return op;
        }

        private TaskToken GetString()
        {
            NextChar();             // salto las comillas

            var start = Buffer.cursor;

            while (GetChar() != Quote && GetChar() != EOF)
            {
                NextChar();
            }

            if(IsEOF())
            {
                return new TaskToken(TaskTokenType.EOF);
            }

            NextChar();             // salto las comillas

            var length = Buffer.cursor - start;

            Buffer.colNumber += length;

            return new TaskToken(TaskTokenType.String, Buffer.Buffer.Substring(start, length - 1));
        }    

        private void SkipComment()
        {
            while(GetChar() != EOF)
            {
                if(GetChar() == LineEnding)
                {
                    Buffer.colNumber = 1;
                    Buffer.lineNumber++;
                }

                if(GetChar() == '*')
                {
                    NextChar();
                    Buffer.colNumber++;

                    if (GetChar() == '/')
                    {
                        NextChar();
                        Buffer.colNumber++;
                        break;
                    }                    
                }
                else
                {
                    NextChar();
                    Buffer.colNumber++;
                }
            }
        }

        private void SkipOneLineComment()
        {
            while(GetChar() != EOF)
            {
                if (GetChar() == LineEnding)
                {
                    NextChar();
                    break;
                }
                NextChar();
            }

            Buffer.colNumber = 1;
            Buffer.lineNumber++;
        }

        private TaskToken GetText()
        {
            var start = Buffer.cursor;

            while (true)
            {
                var ch = GetChar();

                if (ch == LineEnding)
                {
                    Buffer.lineNumber++;
                    Buffer.colNumber = 1;
                }
                else if (ch == Tab)
                {
                    Buffer.colNumber += TabSize;
                }
                else if (ch == EOF || ch == '<')    // fin del contenido de texto
                {
                    break;
                }
                else if(ch != '<')
                {
                    Buffer.colNumber++;
                }

                NextChar();                
            }

            return new TaskToken(TaskTokenType.Text, Buffer.Buffer.Substring(start, Buffer.cursor - start));
        }        

        private void SkipDummyChars()
        {
            while (true)
            {
                var ch = GetChar();

                if (ch == LineEnding)
                {
                    Buffer.lineNumber++;
                    Buffer.colNumber = 1;
                }
                else if (ch == Tab)
                {
                    Buffer.colNumber += TabSize;
                }
                else if (ch == Space || ch == Return)
                {
                    Buffer.colNumber++;
                }
                else
                {
                    break;
                }

                NextChar();
            }
        }
    }
}
