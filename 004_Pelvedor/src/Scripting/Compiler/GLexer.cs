using System.Runtime.CompilerServices;

using Antlr.Runtime;
using System.CodeDom.Compiler;

namespace Pelvedor.Scripting.Compiler
{
/// <summary>
/// The lexer of the script language: splits a script into the tokens GParser reads. Blanks and
/// comments go to the hidden channel; a line end (or ';') is NL, which ends an event or statement.
/// Keywords are read as ID and then given their literal token type.
/// </summary>
[GeneratedCode("ANTLR", "3.3.1.7705")]
public class GLexer : Lexer
{
    public const int EOF = -1;

    public GLexer()
    {
    }

    public GLexer(ICharStream input)
        : base(input, new RecognizerSharedState())
    {
    }

    public override string GrammarFileName
    {
        get { return "G.g"; }
    }

    public override void ReportError(RecognitionException e)
    {
        base.ReportError(e);
        Errors.Add(GetErrorHeader(e) + " " + GetErrorMessage(e, TokenNames));
    }

    /// <summary>
    /// The lexer's error messages, one per character it could not read.
    /// </summary>
    public readonly System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string>();

    static int KeywordType(string text)
    {
        switch (text)
        {
            case "bool": return GParser.T__46;
            case "char": return GParser.T__47;
            case "false": return GParser.T__48;
            case "float": return GParser.T__49;
            case "int": return GParser.T__50;
            case "object": return GParser.T__51;
            case "string": return GParser.T__52;
            case "true": return GParser.T__53;
            case "writeln": return GParser.T__54;
            case "null": return GParser.T__55;
            case "if": return GParser.T__56;
            case "else": return GParser.T__57;
            case "function": return GParser.T__58;
            case "return": return GParser.T__59;
            default: return GParser.ID;
        }
    }

    public override void mTokens()
    {
        int c = input.LA(1);
        int _type;
        int _channel = DefaultTokenChannel;
        switch (c)
        {
            case ' ': case '\t': case '\r':
                while (input.LA(1) == ' ' || input.LA(1) == '\t' || input.LA(1) == '\r')
                    input.Consume();
                _type = GParser.WS;
                _channel = Hidden;
                break;
            case '\n': case ';':
                input.Consume();
                _type = GParser.NL;
                break;
            case '(': input.Consume(); _type = GParser.TOKEN_OPEN_PAREN; break;
            case ')': input.Consume(); _type = GParser.TOKEN_CLOSE_PAREN; break;
            case ',': input.Consume(); _type = GParser.TOKEN_COMMA; break;
            case ':': input.Consume(); _type = GParser.TOKEN_COLON; break;
            case '.': input.Consume(); _type = GParser.T__45; break;
            case '{': input.Consume(); _type = GParser.T__60; break;
            case '}': input.Consume(); _type = GParser.T__61; break;
            case '+': input.Consume(); _type = GParser.AND; break;
            case '-': input.Consume(); _type = GParser.SUBTRACT; break;
            case '*': input.Consume(); _type = GParser.MULTIPLY; break;
            case '%': input.Consume(); _type = GParser.MODULO; break;
            case '/':
                if (input.LA(2) == '/')
                {
                    // COMMENT : '//' ~('\n')* ;
                    while (input.LA(1) != '\n' && input.LA(1) != CharStreamConstants.EndOfFile)
                        input.Consume();
                    _type = GParser.COMMENT;
                    _channel = Hidden;
                }
                else if (input.LA(2) == '*')
                {
                    Match("/*");
                    while (!(input.LA(1) == '*' && input.LA(2) == '/'))
                    {
                        if (input.LA(1) == CharStreamConstants.EndOfFile)
                        {
                            Match("*/");
                            break;
                        }
                        input.Consume();
                    }
                    Match("*/");
                    _type = GParser.COMMENT;
                    _channel = Hidden;
                }
                else
                {
                    input.Consume();
                    _type = GParser.DIVIDE;
                }
                break;
            case '=':
                if (input.LA(2) == '=') { Match("=="); _type = GParser.EQUAL; }
                else if (input.LA(2) == '>') { Match("=>"); _type = GParser.LAMBDA; }
                else { input.Consume(); _type = GParser.ASSIGN; }
                break;
            case '!':
                if (input.LA(2) == '=') { Match("!="); _type = GParser.NOT_EQUAL; }
                else { input.Consume(); _type = GParser.NOT; }
                break;
            case '<':
                if (input.LA(2) == '=') { Match("<="); _type = GParser.LESS_THAN_OR_EQUALS; }
                else { input.Consume(); _type = GParser.LESS_THAN; }
                break;
            case '>':
                if (input.LA(2) == '=') { Match(">="); _type = GParser.GREATER_THAN_OR_EQUALS; }
                else { input.Consume(); _type = GParser.GREATER_THAN; }
                break;
            case '&':
                Match("&&");
                _type = GParser.AND_ALSO;
                break;
            case '|':
                Match("||");
                _type = GParser.T__44;
                break;
            case '"':
                mSTRING();
                _type = GParser.STRING;
                break;
            case '\'':
                // CHAR : '\'' ( ESC_SEQ | ~('\''|'\\') ) '\'' ;
                Match('\'');
                if (input.LA(1) == '\\')
                    mESC_SEQ();
                else
                    MatchAny();
                Match('\'');
                _type = GParser.CHAR;
                break;
            default:
                if (IsDigit(c))
                {
                    _type = mNUMBER();
                }
                else if (IsLetter(c))
                {
                    // ID : ('a'..'z'|'A'..'Z'|'_') ('a'..'z'|'A'..'Z'|'0'..'9'|'_')* ;
                    var start = CharIndex;
                    while (IsLetter(input.LA(1)) || IsDigit(input.LA(1)))
                        input.Consume();
                    _type = KeywordType(input.Substring(start, CharIndex - start));
                }
                else
                {
                    var nvae = new NoViableAltException("", 0, 0, input);
                    throw nvae;
                }
                break;
        }
        state.type = _type;
        state.channel = _channel;
    }

    static bool IsDigit(int c)
    {
        return c >= '0' && c <= '9';
    }

    static bool IsLetter(int c)
    {
        return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == '_';
    }

    /// <summary>
    /// INT : '0'..'9'+ ; FLOAT : '0'..'9'+ '.' '0'..'9'* EXPONENT? | '0'..'9'+ EXPONENT ;
    /// </summary>
    int mNUMBER()
    {
        var type = GParser.INT;
        while (IsDigit(input.LA(1)))
            input.Consume();
        if (input.LA(1) == '.' && IsDigit(input.LA(2)))
        {
            input.Consume();
            while (IsDigit(input.LA(1)))
                input.Consume();
            type = GParser.FLOAT;
        }
        if ((input.LA(1) == 'e' || input.LA(1) == 'E') && (IsDigit(input.LA(2)) || ((input.LA(2) == '+' || input.LA(2) == '-') && IsDigit(input.LA(3)))))
        {
            // EXPONENT : ('e'|'E') ('+'|'-')? ('0'..'9')+ ;
            input.Consume();
            if (input.LA(1) == '+' || input.LA(1) == '-')
                input.Consume();
            while (IsDigit(input.LA(1)))
                input.Consume();
            type = GParser.FLOAT;
        }
        return type;
    }

    /// <summary>
    /// STRING : '"' ( ESC_SEQ | ~('\\'|'"') )* '"' ;
    /// </summary>
    void mSTRING()
    {
        Match('"');
        while (true)
        {
            var c = input.LA(1);
            if (c == '"' || c == CharStreamConstants.EndOfFile || c == '\n')
                break;
            if (c == '\\')
                mESC_SEQ();
            else
                input.Consume();
        }
        Match('"');
    }

    /// <summary>
    /// ESC_SEQ : '\\' ('b'|'t'|'n'|'f'|'r'|'\"'|'\''|'\\') | UNICODE_ESC | OCTAL_ESC ;
    /// </summary>
    void mESC_SEQ()
    {
        Match('\\');
        var c = input.LA(1);
        if (c == 'u')
        {
            // UNICODE_ESC : '\\' 'u' HEX_DIGIT HEX_DIGIT HEX_DIGIT HEX_DIGIT ;
            Match('u');
            for (int i = 0; i < 4; i++)
                mHEX_DIGIT();
        }
        else if (c >= '0' && c <= '7')
        {
            // OCTAL_ESC : '\\' ('0'..'3') ('0'..'7') ('0'..'7') | '\\' ('0'..'7') ('0'..'7') | '\\' ('0'..'7') ;
            for (int i = 0; i < 3 && input.LA(1) >= '0' && input.LA(1) <= '7'; i++)
                input.Consume();
        }
        else
        {
            switch (c)
            {
                case 'b': case 't': case 'n': case 'f': case 'r': case '"': case '\'': case '\\':
                    input.Consume();
                    break;
                default:
                    var mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
            }
        }
    }

    void mHEX_DIGIT()
    {
        var c = input.LA(1);
        if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F'))
        {
            input.Consume();
            return;
        }
        var mse = new MismatchedSetException(null, input);
        Recover(mse);
        throw mse;
    }

    /// <summary>
    /// The text of a STRING or CHAR token without its quotes, escapes resolved.
    /// </summary>
    internal static string Unquote(string text)
    {
        if (text == null || text.Length < 2)
            return text;
        var body = text.Substring(1, text.Length - 2);
        var sb = new System.Text.StringBuilder();
        for (int i = 0; i < body.Length; i++)
        {
            var c = body[i];
            if (c != '\\' || i + 1 >= body.Length)
            {
                sb.Append(c);
                continue;
            }
            c = body[++i];
            switch (c)
            {
                case 'b': sb.Append('\b'); break;
                case 't': sb.Append('\t'); break;
                case 'n': sb.Append('\n'); break;
                case 'f': sb.Append('\f'); break;
                case 'r': sb.Append('\r'); break;
                case 'u':
                    sb.Append((char)System.Convert.ToInt32(body.Substring(i + 1, 4), 16));
                    i += 4;
                    break;
                default:
                    if (c >= '0' && c <= '7')
                    {
                        var n = 0;
                        var j = i;
                        while (j < body.Length && j < i + 3 && body[j] >= '0' && body[j] <= '7')
                            n = n * 8 + (body[j++] - '0');
                        sb.Append((char)n);
                        i = j - 1;
                    }
                    else
                        sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }
}
}
