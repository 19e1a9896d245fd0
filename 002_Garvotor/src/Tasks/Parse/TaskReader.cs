/*
 * Parses task-definition text into a list of TaskDefinition objects by recursive descent over
 * tokens from TaskTokenizer. Parse scans the top level for three keywords: typedef, task and
 * include. ParseTypedef fills the alias table, and ParseSubTask later reads that table when it
 * resolves class names, so an alias must be declared before a subtask uses it. ProcessIncludedFile
 * appends the included text to the same tokenizer, so those tokens reach Parse's loop like any
 * others and share the alias table. Each Parse* method expects the current token to be its leading
 * keyword or identifier and returns with the current token on its last consumed token, so the
 * caller advances. Syntax errors throw TaskParseException with the current line, column and file
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Garvotor.Tasks.Model.Definitions;
using Garvotor.Xml.Utils;
using Garvotor.Tasks.Settings.Mappers;
using Garvotor.Tasks.Settings.Mappers.Resolver;
using UnityEngine;
using Garvotor.Utils.Assets;

namespace Garvotor.Tasks.Parse
{
    /// <summary>
    /// One instance reads one text plus whatever it includes; the aliases and tokenizer position
    /// persist between calls.
    /// </summary>
    public class TaskReader
    {
        /// <summary>
        /// Keywords are compared with string ==, so they match only in exactly this lowercase
        /// spelling.
        /// </summary>
        private static string KEYWORD_TYPEDEF = "typedef"; 
        private static string KEYWORD_TASK = "task";
        private static string KEYWORD_INCLUDE = "include";
        private static string KEYWORD_OVERRIDE = "override";
        private static string KEYWORD_GROUP = "group";
        private static string KEYWORD_PARAMS = "params";
        private static string KEYWORD_REQUIRED = "required";
        private static string KEYWORD_IF = "if";
        private static string KEYWORD_NOT = "not";
        private static string KEYWORD_TRUE = "true";
        private static string KEYWORD_FALSE = "false";

        private TaskTokenizer tokenizer;

        /// <summary>
        /// Maps an alias to the class name given in its typedef; entries are added by ParseTypedef
        /// and never removed, and a repeated alias throws.
        /// </summary>
        private Dictionary<string, string> aliases = new Dictionary<string, string>();

        public bool EOF { get; private set; }
        public bool HasError { get; private set; }

        /// <summary>
        /// Both positions belong to the last token read, which is the one every error message
        /// reports.
        /// </summary>
        public int LineNumber { get { return tokenizer.LastTokenLine; } }
        public int ColNumber { get { return tokenizer.LastTokenCol; } }

        public TaskReader(string text, string filename)
        {
            tokenizer = new TaskTokenizer(text, filename);
            EOF = false;
        }

        /// <summary>
        /// Reads tokens until the EOF token, dispatching on the three top-level keywords. Any other
        /// identifier and any non-identifier token at top level is skipped without an error. For
        /// "task A { }", ParseTask consumes through '}' and the next loop pass reads whatever
        /// follows.
        /// </summary>
        public List<TaskDefinition> Parse()
        {
            var tasks = new List<TaskDefinition>();

            do
            {
                tokenizer.GetNext();

                // A tokenizer error stops parsing at once; no partial task list is returned.
                if (tokenizer.LastToken.Type == TaskTokenType.Error)
                {
                    throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "parse error");
                }

                if (tokenizer.LastToken.Type == TaskTokenType.Identifier)
                {
                    if (tokenizer.LastToken.Value == KEYWORD_TYPEDEF)
                    {
                        ParseTypedef();
                    }
                    else if (tokenizer.LastToken.Value == KEYWORD_TASK)
                    {
                        tasks.Add(ParseTask());
                    }
                    else if (tokenizer.LastToken.Value == KEYWORD_INCLUDE)
                    {
                        ParseInclude();
                    }
                }
            }
            while (tokenizer.LastToken.Type != TaskTokenType.EOF);

            return tasks;
        }

        /// <summary>
        /// Grammar: include "path". No semicolon follows, and the current token is left on the path
        /// string.
        /// </summary>
        private void ParseInclude()
        {
            if (tokenizer.LastToken.Type != TaskTokenType.Identifier || tokenizer.LastToken.Value != KEYWORD_INCLUDE)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "'include' was expected");
            }

            if (tokenizer.GetNext().Type != TaskTokenType.String)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "string with path was expected");
            }

            ProcessIncludedFile(tokenizer.LastToken.Value);
        }

        /// <summary>
        /// Returns the class name registered for an alias, or the id unchanged when no alias
        /// exists. After "typedef Game.Tasks.Move M;", M becomes Game.Tasks.Move, while Move stays
        /// Move.
        /// </summary>
        private string GetFullTaskName(string id)
        {
            if (aliases.ContainsKey(id))
            {
                return aliases[id];
            }
            return id;
        }

        /// <summary>
        /// Grammar: task Name [override Other] { [params {...}] [group ...] }. The params block
        /// must come before the group, and each can appear at most once.
        /// </summary>
        private TaskDefinition ParseTask()
        {
            if (tokenizer.LastToken.Type != TaskTokenType.Identifier || tokenizer.LastToken.Value != KEYWORD_TASK)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "'include' was expected");
            }

            if (tokenizer.GetNext().Type != TaskTokenType.Identifier)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "task identifier was expected");
            }

            var taskName = tokenizer.LastToken.Value;
            string overridenTask = null;
            // Advances to look ahead for the optional override clause before the required '{'.
            tokenizer.GetNext();

            if (tokenizer.LastToken.Type == TaskTokenType.Identifier && tokenizer.LastToken.Value == KEYWORD_OVERRIDE)
            {
                if (tokenizer.GetNext().Type != TaskTokenType.Identifier)
                {
                    throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "overriden task identifier was expected");
                }

                overridenTask = tokenizer.LastToken.Value;
                tokenizer.GetNext();
            }

            if (tokenizer.LastToken.Type != TaskTokenType.OpenBrace)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "'{' was expected");
            }

            tokenizer.GetNext();
            TaskParameterListDefinition taskParams = null;

            if (tokenizer.LastToken.Type == TaskTokenType.Identifier && tokenizer.LastToken.Value == KEYWORD_PARAMS)
            {
                taskParams = ParseParams();
                // ParseParams stops on its own '}', so this step moves to the token that may start
                // a group.
                tokenizer.GetNext();
            }
           
            AbstractSubTaskDefinition group = null;
            
            if (tokenizer.LastToken.Type == TaskTokenType.Identifier && tokenizer.LastToken.Value == KEYWORD_GROUP)
            {
                group = ParseGroup();
            }

            if (tokenizer.LastToken.Type != TaskTokenType.CloseBrace)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, string.Format("'}}', 'params' or 'group' was expected instead of '{0}'",tokenizer.LastToken.Value));
            }

            // OverriddenTask stays null unless an override clause was present.
            return new TaskDefinition(taskName, Model.TaskScope.CurrentScope, 0, taskParams, group, null) { OverriddenTask = overridenTask };
        }

        /// <summary>
        /// Grammar: params { (type name [= value] [required];)* }. "params { }" yields an empty
        /// list. Each default value is passed as a string to the TypeResolverMapper together with
        /// its type name. For "int count = 3 required;", ParseValue gives the int 3, and Map
        /// receives ("int", "3"). The method returns with the current token on the closing '}'.
        /// </summary>
        private TaskParameterListDefinition ParseParams()
        {
            var taskParams = new TaskParameterListDefinition();

            if (tokenizer.LastToken.Type != TaskTokenType.Identifier || tokenizer.LastToken.Value != KEYWORD_PARAMS)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "'params' keyword was expected");
            }

            if (tokenizer.GetNext().Type != TaskTokenType.OpenBrace)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "'{' was expected");
            }

            tokenizer.GetNext();
            do
            {
                if (tokenizer.LastToken.Type == TaskTokenType.Identifier)
                {
                    string type;
                    string name;
                    object val;
                    bool req;

                    ParseParam(out type, out name, out val, out req);

                    // The mapper comes from the shared MapperFactory, so any override registered
                    // there changes how every parameter here is converted.
                    TypeResolverMapper mapper = MapperFactory.Get<TypeResolverMapper>();
                    object value = null;

                    // A parameter without '=' passes null as the value, so the mapper decides what
                    // an absent default becomes.
                    value = mapper.Map(type, val == null ? null : val.ToString());
                    
                    taskParams.AddParameter(new TaskParameterDefinition(name, value,req));

                    tokenizer.GetNext();
                }
                else if (tokenizer.LastToken.Type != TaskTokenType.CloseBrace)
                {
                    throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "parameter type identifier or '}' was expected");
                }
            }
            while (tokenizer.LastToken.Type != TaskTokenType.CloseBrace);

            return taskParams;
        }

        /// <summary>
        /// Reads one parameter declaration. It returns type and name as written, val as the raw
        /// literal or null, and required as true only when the keyword follows. The current token
        /// is left on ';'.
        /// </summary>
        private void ParseParam(out string type, out string name, out object val, out bool required)
        {
            if (tokenizer.LastToken.Type != TaskTokenType.Identifier)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "parameter type was expected");
            }
            
            type = tokenizer.LastToken.Value.ToString();
            
            if (tokenizer.GetNext().Type != TaskTokenType.Identifier)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "parameter name was expected");
            }

            name = tokenizer.LastToken.Value.ToString();
            val = null;
            tokenizer.GetNext();

            if (tokenizer.LastToken.Type == TaskTokenType.Assign)
            {
                tokenizer.GetNext();
                val = ParseValue();
                // ParseValue does not advance, so this step moves past the literal before checking
                // for 'required' or ';'.
                tokenizer.GetNext();
            }
            
            required = false;
            if (tokenizer.LastToken.Type == TaskTokenType.Identifier && tokenizer.LastToken.Value == KEYWORD_REQUIRED)
            {
                required = true;
                tokenizer.GetNext();
            }

            if (tokenizer.LastToken.Type != TaskTokenType.Semicolon)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "';' was expected");
            }
        }

        /// <summary>
        /// Maps the group kind word to its group class. Any other word returns null, which goes
        /// into the group definition unchanged.
        /// </summary>
        private Type GetGroupType(string typeName)
        {
            if (typeName == "consecutive")
            {
                return typeof(ConsecutiveSubTaskGroup);
            }
            else if (typeName == "concurrent")
            {
                return typeof(ConcurrentSubTaskGroup);
            }
            return null;
        }

        /// <summary>
        /// Grammar: group kind [if [not] param] { (group ... | SubTask(...);)* }, with nested
        /// groups parsed recursively. The kind is resolved only after the body is read, so an
        /// unknown kind raises no error here. The condition is stored as a parameter name plus a
        /// negation flag. The method returns with the current token on the group's '}'.
        /// </summary>
        private AbstractSubTaskDefinition ParseGroup()
        {
            var group = new List<AbstractSubTaskDefinition>();

            if (tokenizer.LastToken.Type != TaskTokenType.Identifier || tokenizer.LastToken.Value != KEYWORD_GROUP)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "'group' keyword was expected");
            }

            if (tokenizer.GetNext().Type != TaskTokenType.Identifier)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "group type identifier was expected");
            }

            var subTaskGroupType = tokenizer.LastToken.Value;

            tokenizer.GetNext();

            string conditionalParamName = null;
            bool conditionalNegatedCase = false;

            if (tokenizer.LastToken.Type == TaskTokenType.Identifier && tokenizer.LastToken.Value == KEYWORD_IF)
            {
                tokenizer.GetNext();

                if (tokenizer.LastToken.Type == TaskTokenType.Identifier && tokenizer.LastToken.Value == KEYWORD_NOT)
                {
                    conditionalNegatedCase = true;
                    // 'not' is accepted only directly after 'if'; conditionalNegatedCase stays
                    // false otherwise.
                    tokenizer.GetNext();
                }

                if (tokenizer.LastToken.Type != TaskTokenType.Identifier)
                {
                    throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "conditional parameter identifier was expected");
                }

                conditionalParamName = tokenizer.LastToken.Value;
                tokenizer.GetNext();
            }

            if (tokenizer.LastToken.Type != TaskTokenType.OpenBrace)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "'{' was expected");
            }

            tokenizer.GetNext();

            do
            {
                if (tokenizer.LastToken.Type == TaskTokenType.Identifier)
                {
                    if(tokenizer.LastToken.Value == KEYWORD_GROUP)
                    {
                        group.Add(ParseGroup());
                        // The nested ParseGroup stops on its own '}', so this step moves to the
                        // next member or to this group's closing brace.
                        tokenizer.GetNext();
                    }
                    else
                    {
                        var subTask = ParseSubTask();

                        // ParseSubTask returns null for subtasks dropped in non-debug builds, and
                        // these are left out of the group.
                        if (subTask != null)
                        {
                            group.Add(subTask);
                        }

                        tokenizer.GetNext();
                    }
                }
                else if (tokenizer.LastToken.Type != TaskTokenType.CloseBrace)
                {
                    throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "group or subtask identifier was expected");
                }
            }
            while (tokenizer.LastToken.Type != TaskTokenType.CloseBrace);

            var type = GetGroupType(subTaskGroupType);

            return new SubTaskGroupDefinition(type, group) { ConditionalParamName = conditionalParamName, ConditionalNegated = conditionalNegatedCase };
        }

        /// <summary>
        /// Grammar: Name(key: value, ...); with empty parentheses allowed. A value that is an
        /// identifier other than true or false becomes a reference by name
        /// (SubTaskParameterRefDefinition); literals become TaskParameterDefinition. For
        /// "Wait(time: 2, skip: true);" both arguments are literals, an int and a bool.
        /// </summary>
        private AbstractSubTaskDefinition ParseSubTask()
        {
            var parameters = new List<AbstractTaskParameterDefinition>();
            SubTaskDefinition subTask = null;

            if (tokenizer.LastToken.Type != TaskTokenType.Identifier)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "subtask identifier was expected");
            }

            var className = tokenizer.LastToken.Value;

            if (tokenizer.GetNext().Type != TaskTokenType.OpenParentheses)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "'(' was expected");
            }

            tokenizer.GetNext();

            if (tokenizer.LastToken.Type != TaskTokenType.CloseParentheses)
            {                
                while (true)
                {
                    string paramName;
                    object value = null;
                    bool isByReference = false;

                    if (tokenizer.LastToken.Type != TaskTokenType.Identifier)
                    {
                        throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "parameter identifier was expected");
                    }

                    ParseKeyValue(out paramName, out value, out isByReference);

                    if (isByReference)
                    {
                        parameters.Add(new SubTaskParameterRefDefinition(paramName, value.ToString()));
                    }
                    else
                    {
                        parameters.Add(new TaskParameterDefinition(paramName, value));
                    }

                    // After ParseKeyValue the current token is the value. A comma continues the
                    // argument list; anything else ends it and must then be ')'.
                    if (tokenizer.GetNext().Type == TaskTokenType.Comma)
                    {
                        tokenizer.GetNext();
                    }
                    else
                    {
                        break;
                    }
                }
            }

            if (tokenizer.LastToken.Type != TaskTokenType.CloseParentheses)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "')' was expected");
            }

            if (tokenizer.GetNext().Type != TaskTokenType.Semicolon)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, "';' was expected");
            }

            // The name is resolved through the typedef aliases first. Type.GetType then finds only
            // names it can resolve from the calling assembly or core library, or
            // assembly-qualified names.
            var realClassName = GetFullTaskName(className);
            var type = Type.GetType(realClassName);

            if (type == null)
            {
                type = ReflectionHelper.GetCustomType(realClassName);
            }
            else if(!Debug.isDebugBuild && type.IsSubclassOf(typeof(CheckStateAbstractSubTask)))
            {
                return null;
            }


            // SubTaskName keeps the name as written in the text, which may be the alias rather
            // than the resolved class name.
            return new SubTaskDefinition(type, parameters) { SubTaskName = className };
        }

        /// <summary>
        /// Reads "key: value" and leaves the current token on the value. The identifiers true and
        /// false become bool literals, any other identifier is returned as a reference name with
        /// byReference set, and strings and numbers go through ParseValue.
        /// </summary>
        private void ParseKeyValue(out string paramName, out object val, out bool byReference)
        {
            if (tokenizer.LastToken.Type != TaskTokenType.Identifier)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "subtask parameter was expected");
            }

            paramName = tokenizer.LastToken.Value;

            if (tokenizer.GetNext().Type == TaskTokenType.Colon)
            {
                tokenizer.GetNext();
                
                if (tokenizer.LastToken.Type == TaskTokenType.Identifier)
                {
                    bool value;
                    if (TryGetAsBoolean(tokenizer.LastToken.Value, out value))
                    {
                        val = value;
                        byReference = false;
                    }
                    else
                    {
                        val = tokenizer.LastToken.Value;
                        byReference = true;
                    }
                }
                else
                {
                    byReference = false;
                    val = ParseValue();
                }
            }
            else
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "':' separator was expected");
            }
        }

        /// <summary>
        /// Recognises only the exact keywords true and false. For any other text it returns false
        /// and leaves result as false.
        /// </summary>
        private bool TryGetAsBoolean(string value,out bool result)
        {
            result = false;

            if (value == KEYWORD_TRUE)
            {
                result = true;
            }
            else if (value == KEYWORD_FALSE)
            {
                result = false;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts the current literal token without advancing. Only true and false are accepted
        /// as identifier values. A number is tried as an int first and then as a float. For
        /// example, "42" gives int 42 and "2.5" gives 2.5f. "1,000" fails int.TryParse's default
        /// integer style and becomes 1000f through AllowThousands.
        /// </summary>
        private object ParseValue()
        {
            object value = null;

            if (tokenizer.LastToken.Type == TaskTokenType.Identifier)
            {
                if(tokenizer.LastToken.Value == KEYWORD_TRUE)
                {
                    value = true;
                }
                else if (tokenizer.LastToken.Value == KEYWORD_FALSE)
                {
                    value = false;
                }
                else
                {
                    throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "invalid identifier used as value.");
                }
            }
            else if (tokenizer.LastToken.Type == TaskTokenType.String)
            {
                value = tokenizer.LastToken.Value;
            }
            else if (tokenizer.LastToken.Type == TaskTokenType.Number)
            {
                var parsedVal = tokenizer.LastToken.Value;
                int intValue = 0;
                float floatValue = 0f;
                if ( int.TryParse(parsedVal, out intValue))
                {
                    value = intValue;
                }
                else if(float.TryParse(parsedVal, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out floatValue))
                {
                    value = floatValue;
                }
            }
            else
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "parameter value was expected.");
            }

            return value;
        }

        /// <summary>
        /// Grammar: typedef ClassName Alias; The class must resolve through
        /// ReflectionHelper.GetCustomType when the typedef is parsed, otherwise it throws. The
        /// alias is added only after the semicolon is checked, so a malformed typedef registers
        /// nothing.
        /// </summary>
        private void ParseTypedef()
        {
            if (tokenizer.LastToken.Type != TaskTokenType.Identifier || tokenizer.LastToken.Value != KEYWORD_TYPEDEF)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "'typedef' was expected");
            }

            if (tokenizer.GetNext().Type != TaskTokenType.Identifier)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "identifier was expected");
            }

            var name = tokenizer.LastToken.Value;

            if (ReflectionHelper.GetCustomType(name) == null)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "class not found: " + name);
            }

            if (tokenizer.GetNext().Type != TaskTokenType.Identifier)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "identifier was expected");
            }

            var alias = tokenizer.LastToken.Value;

            if (aliases.ContainsKey(alias))
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, string.Format("alias name '{0}' already defined", alias));
            }

            if (tokenizer.GetNext().Type != TaskTokenType.Semicolon)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, "semicolon was expected.");
            }

            aliases.Add(alias, name);
        }

        /// <summary>
        /// Loads the included file as a TextAsset by appending ".txt" to the given path, and
        /// appends its text to the tokenizer under that path as its file name. A missing asset
        /// throws, reporting the position of the include's path string.
        /// </summary>
        private void ProcessIncludedFile(string filename)
        {
            var asset = AssetsManager.Load<TextAsset>(filename + ".txt");

            if (asset == null)
            {
                throw new TaskParseException(tokenizer.LastTokenLine, tokenizer.LastTokenCol, tokenizer.LastTokenFileName, string.Format("file '{0}' not found.", filename));
            }

            tokenizer.Append(asset.text, filename);
        }
    }
}
