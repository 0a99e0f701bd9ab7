using System.Runtime.CompilerServices;

using Antlr.Runtime;
using IList 		= System.Collections.IList;
using ArrayList 	= System.Collections.ArrayList;

using IDictionary	= System.Collections.IDictionary;
using Hashtable 	= System.Collections.Hashtable;
using System.CodeDom.Compiler;

using AST = Antlr.Runtime.Tree.ITree;

namespace Pelvedor.Scripting.Compiler
{
[GeneratedCode("ANTLR", "3.3.1.7705")]
public class GParser : Parser
{
    internal static readonly string[] tokenNames = new string[]
    {
        "<invalid>", 
        "<EOR>", 
        "<DOWN>", 
        "<UP>", 
        "AND", 
        "AND_ALSO", 
        "ARG", 
        "ASSIGN", 
        "CHAR", 
        "COMMENT", 
        "DIVIDE", 
        "EQUAL", 
        "EQUALS", 
        "ESC_SEQ", 
        "EVENT_DECL", 
        "EXPONENT", 
        "FIELD", 
        "FLOAT", 
        "FUNC_CALL", 
        "GREATER_THAN", 
        "GREATER_THAN_OR_EQUALS", 
        "HEX_DIGIT", 
        "ID", 
        "INT", 
        "LAMBDA", 
        "LESS_THAN", 
        "LESS_THAN_OR_EQUALS", 
        "MODULO", 
        "MULTIPLY", 
        "NL", 
        "NOT", 
        "NOT_EQUAL", 
        "OCTAL_ESC", 
        "OR_ELSE", 
        "PARAM_ASSIGN", 
        "STRING", 
        "SUBTRACT", 
        "SUB_FUNC_CALL", 
        "TOKEN_CLOSE_PAREN", 
        "TOKEN_COLON", 
        "TOKEN_COMMA", 
        "TOKEN_OPEN_PAREN", 
        "UNICODE_ESC", 
        "WS", 
        "'||'", 
        "'.'", 
        "'bool'", 
        "'char'", 
        "'false'", 
        "'float'", 
        "'int'", 
        "'object'", 
        "'string'", 
        "'true'", 
        "'writeln'", 
        "'null'", 
        "'if'", 
        "'else'", 
        "'function'", 
        "'return'", 
        "'{'", 
        "'}'", 
        "BLOCK", 
        "PARAMS"
    };

    public const int EOF = -1;
    public const int AND = 4;
    public const int AND_ALSO = 5;
    public const int ARG = 6;
    public const int ASSIGN = 7;
    public const int CHAR = 8;
    public const int COMMENT = 9;
    public const int DIVIDE = 10;
    public const int EQUAL = 11;
    public const int EQUALS = 12;
    public const int ESC_SEQ = 13;
    public const int EVENT_DECL = 14;
    public const int EXPONENT = 15;
    public const int FIELD = 16;
    public const int FLOAT = 17;
    public const int FUNC_CALL = 18;
    public const int GREATER_THAN = 19;
    public const int GREATER_THAN_OR_EQUALS = 20;
    public const int HEX_DIGIT = 21;
    public const int ID = 22;
    public const int INT = 23;
    public const int LAMBDA = 24;
    public const int LESS_THAN = 25;
    public const int LESS_THAN_OR_EQUALS = 26;
    public const int MODULO = 27;
    public const int MULTIPLY = 28;
    public const int NL = 29;
    public const int NOT = 30;
    public const int NOT_EQUAL = 31;
    public const int OCTAL_ESC = 32;
    public const int OR_ELSE = 33;
    public const int PARAM_ASSIGN = 34;
    public const int STRING = 35;
    public const int SUBTRACT = 36;
    public const int SUB_FUNC_CALL = 37;
    public const int TOKEN_CLOSE_PAREN = 38;
    public const int TOKEN_COLON = 39;
    public const int TOKEN_COMMA = 40;
    public const int TOKEN_OPEN_PAREN = 41;
    public const int UNICODE_ESC = 42;
    public const int WS = 43;
    public const int T__44 = 44;
    public const int T__45 = 45;
    public const int T__46 = 46;
    public const int T__47 = 47;
    public const int T__48 = 48;
    public const int T__49 = 49;
    public const int T__50 = 50;
    public const int T__51 = 51;
    public const int T__52 = 52;
    public const int T__53 = 53;
    public const int T__54 = 54;
    public const int T__55 = 55;
    public const int T__56 = 56;
    public const int T__57 = 57;
    public const int T__58 = 58;
    public const int T__59 = 59;
    public const int T__60 = 60;
    public const int T__61 = 61;
    public const int BLOCK = 62;
    public const int PARAMS = 63;

    private Antlr.Runtime.Tree.ITreeAdaptor adaptor;

    public GParser(ITokenStream input)
        : this(input, new RecognizerSharedState())
    {
    }

    public GParser(ITokenStream input, RecognizerSharedState state)
        : base(input, state)
    {
        adaptor = new Antlr.Runtime.Tree.CommonTreeAdaptor();
    }

    public Antlr.Runtime.Tree.ITreeAdaptor TreeAdaptor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            adaptor = value;
        }
    }

    public override string[] TokenNames
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return GParser.tokenNames;
        }
    }

    public override string GrammarFileName
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return "G.g";
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static GParser()
    {
    }

    public sealed class compileUnit_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public compileUnit_return(GParser grammar)
        {
        }
    }

    private sealed class type_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public type_return(GParser grammar)
        {
        }
    }

    private sealed class event_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public event_return(GParser grammar)
        {
        }
    }

    private sealed class eventdecl_rule_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eventdecl_rule_return(GParser grammar)
        {
        }
    }

    private sealed class statement_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public statement_return(GParser grammar)
        {
        }
    }

    private sealed class field_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public field_return(GParser grammar)
        {
        }
    }

    private sealed class call_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public call_return(GParser grammar)
        {
        }
    }

    private sealed class arguments_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public arguments_return(GParser grammar)
        {
        }
    }

    private sealed class argument_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public argument_return(GParser grammar)
        {
        }
    }

    private sealed class assignment_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public assignment_return(GParser grammar)
        {
        }
    }

    private sealed class writeln_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public writeln_return(GParser grammar)
        {
        }
    }

    private sealed class term_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public term_return(GParser grammar)
        {
        }
    }

    private sealed class negation_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public negation_return(GParser grammar)
        {
        }
    }

    private sealed class unary_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public unary_return(GParser grammar)
        {
        }
    }

    private sealed class multiply_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public multiply_return(GParser grammar)
        {
        }
    }

    private sealed class binary_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public binary_return(GParser grammar)
        {
        }
    }

    private sealed class relation_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public relation_return(GParser grammar)
        {
        }
    }

    private sealed class expression_return : Antlr.Runtime.ParserRuleReturnScope<Antlr.Runtime.CommonToken>, Antlr.Runtime.IAstRuleReturnScope<Antlr.Runtime.Tree.CommonTree>, Antlr.Runtime.IAstRuleReturnScope, Antlr.Runtime.IRuleReturnScope
    {
        private Antlr.Runtime.Tree.CommonTree _tree;

        public Antlr.Runtime.Tree.CommonTree Tree
        {
            get
            {
                return _tree;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _tree = value;
            }
        }

        object Antlr.Runtime.IAstRuleReturnScope.Tree
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tree;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public expression_return(GParser grammar)
        {
        }
    }

    #region Custom members
    static readonly int[] TypeTokens = { T__46, T__47, T__49, T__50, T__51, T__52 };

    /// <summary>
    /// The syntax errors found, one message each, with line and column.
    /// </summary>
    public readonly System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string>();

    public override void EmitErrorMessage(string msg)
    {
        Errors.Add(msg);
    }

    /// <summary>
    /// No single-token repair: a token that does not fit stops the parse of the script.
    /// </summary>
    protected override object RecoverFromMismatchedToken(IIntStream input, int ttype, BitSet follow)
    {
        throw new MismatchedTokenException(ttype, input, TokenNames);
    }

    Antlr.Runtime.Tree.CommonTree Node(IToken token)
    {
        return (Antlr.Runtime.Tree.CommonTree)adaptor.Create(token);
    }

    Antlr.Runtime.Tree.CommonTree Node(int type, string text)
    {
        return (Antlr.Runtime.Tree.CommonTree)adaptor.Create(type, text);
    }

    void SkipNewLines()
    {
        while (input.LA(1) == NL)
            input.Consume();
    }

    static bool IsType(int type)
    {
        return System.Array.IndexOf(TypeTokens, type) >= 0;
    }

    /// <summary>
    /// Closes a rule: the stop token, the tree and its token boundaries.
    /// </summary>
    Antlr.Runtime.Tree.CommonTree Finish(ParserRuleReturnScope<CommonToken> retval, Antlr.Runtime.Tree.CommonTree root_0)
    {
        retval.Stop = (CommonToken)input.LT(-1);
        var tree = (Antlr.Runtime.Tree.CommonTree)adaptor.RulePostProcessing(root_0);
        adaptor.SetTokenBoundaries(tree, retval.Start, retval.Stop);
        return tree;
    }
    #endregion

    // compileUnit : ( NL | event | function | statement )* EOF ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public GParser.compileUnit_return compileUnit()
    {
        var retval = new GParser.compileUnit_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        try
        {
            while (true)
            {
                int LA1_0 = input.LA(1);
                if (LA1_0 == EOF)
                    break;
                if (LA1_0 == NL)
                {
                    Match(input, NL, null);
                    continue;
                }
                if (LA1_0 == ID && input.LA(2) == T__45 && input.LA(3) == ID && input.LA(4) == LAMBDA)
                {
                    adaptor.AddChild(root_0, @event().Tree);
                }
                else if (LA1_0 == T__58)
                {
                    adaptor.AddChild(root_0, function().Tree);
                }
                else
                {
                    adaptor.AddChild(root_0, statement().Tree);
                }
                if (input.LA(1) != EOF)
                    Match(input, NL, Follow._event_in_compileUnit157);
            }
            Match(input, EOF, null);
        }
        catch (RecognitionException re)
        {
            ReportError(re);
            // The script is rejected as a whole; the rest of its text is skipped.
            while (input.LA(1) != EOF)
                input.Consume();
        }
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // type : 'bool' | 'char' | 'float' | 'int' | 'object' | 'string' ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.type_return type()
    {
        var retval = new GParser.type_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        if (!IsType(input.LA(1)))
            throw new MismatchedSetException(null, input);
        adaptor.AddChild(root_0, Node(input.LT(1)));
        input.Consume();
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // event : ID '.' ID eventdecl_rule ( statement | block ) -> ^( EVENT_DECL ID ID statement* ) ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.event_return @event()
    {
        var retval = new GParser.event_return(this);
        retval.Start = (CommonToken)input.LT(1);
        var name = (IToken)Match(input, ID, Follow._ID_in_event244);
        Match(input, T__45, Follow._45_in_event246);
        var evt = (IToken)Match(input, ID, Follow._ID_in_event248);
        eventdecl_rule();
        SkipNewLines();
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        Antlr.Runtime.Tree.CommonTree root_1 = Node(EVENT_DECL, "EVENT_DECL");
        adaptor.AddChild(root_1, Node(name));
        adaptor.AddChild(root_1, Node(evt));
        if (input.LA(1) == T__60)
        {
            var body = block().Tree;
            for (int i = 0; i < body.ChildCount; i++)
                adaptor.AddChild(root_1, body.GetChild(i));
        }
        else
        {
            adaptor.AddChild(root_1, statement().Tree);
        }
        adaptor.AddChild(root_0, root_1);
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // eventdecl_rule : LAMBDA ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.eventdecl_rule_return eventdecl_rule()
    {
        var retval = new GParser.eventdecl_rule_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        Match(input, LAMBDA, Follow._LAMBDA_in_eventdecl_rule283);
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // statement : assignment | writeln | call | ifStatement | returnStatement ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.statement_return statement()
    {
        var retval = new GParser.statement_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        int LA3_0 = input.LA(1);
        if (LA3_0 == T__54)
        {
            adaptor.AddChild(root_0, writeln().Tree);
        }
        else if (LA3_0 == T__56)
        {
            adaptor.AddChild(root_0, ifStatement().Tree);
        }
        else if (LA3_0 == T__59)
        {
            adaptor.AddChild(root_0, returnStatement().Tree);
        }
        else if (IsType(LA3_0))
        {
            adaptor.AddChild(root_0, assignment().Tree);
        }
        else if (LA3_0 == ID)
        {
            // The name, dotted or not, decides: '=' after it is an assignment, '(' a call.
            int k = 2;
            while (input.LA(k) == T__45 && input.LA(k + 1) == ID)
                k += 2;
            if (input.LA(k) == ASSIGN)
                adaptor.AddChild(root_0, assignment().Tree);
            else if (input.LA(k) == TOKEN_OPEN_PAREN)
                adaptor.AddChild(root_0, call().Tree);
            else
                throw new NoViableAltException("", 3, 0, input);
        }
        else
        {
            throw new NoViableAltException("", 3, 0, input);
        }
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // block : '{' ( NL | statement )* '}' -> ^( BLOCK statement* ) ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.statement_return block()
    {
        var retval = new GParser.statement_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        Antlr.Runtime.Tree.CommonTree root_1 = Node(BLOCK, "BLOCK");
        Match(input, T__60, null);
        while (true)
        {
            SkipNewLines();
            if (input.LA(1) == T__61)
                break;
            adaptor.AddChild(root_1, statement().Tree);
            if (input.LA(1) != T__61)
                Match(input, NL, null);
        }
        Match(input, T__61, null);
        adaptor.AddChild(root_0, root_1);
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // ifStatement : 'if'^ expression block ( 'else' ( block | ifStatement ) )? ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.statement_return ifStatement()
    {
        var retval = new GParser.statement_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        var root_1 = Node((IToken)Match(input, T__56, null));
        adaptor.AddChild(root_1, expression().Tree);
        SkipNewLines();
        adaptor.AddChild(root_1, block().Tree);
        // An 'else' may stand on the next line; the line ends before it are passed over.
        int k = 1;
        while (input.LA(k) == NL)
            k++;
        if (input.LA(k) == T__57)
        {
            SkipNewLines();
            Match(input, T__57, null);
            SkipNewLines();
            if (input.LA(1) == T__56)
            {
                var elseBlock = Node(BLOCK, "BLOCK");
                adaptor.AddChild(elseBlock, ifStatement().Tree);
                adaptor.AddChild(root_1, elseBlock);
            }
            else
            {
                adaptor.AddChild(root_1, block().Tree);
            }
        }
        adaptor.AddChild(root_0, root_1);
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // function : 'function'^ ID '(' ( ID ( ',' ID )* )? ')' block -> ^( 'function' ID ^( PARAMS ID* ) block ) ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.statement_return function()
    {
        var retval = new GParser.statement_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        var root_1 = Node((IToken)Match(input, T__58, null));
        adaptor.AddChild(root_1, Node((IToken)Match(input, ID, null)));
        var parameters = Node(PARAMS, "PARAMS");
        Match(input, TOKEN_OPEN_PAREN, null);
        if (input.LA(1) == ID)
        {
            adaptor.AddChild(parameters, Node((IToken)Match(input, ID, null)));
            while (input.LA(1) == TOKEN_COMMA)
            {
                Match(input, TOKEN_COMMA, null);
                adaptor.AddChild(parameters, Node((IToken)Match(input, ID, null)));
            }
        }
        Match(input, TOKEN_CLOSE_PAREN, null);
        adaptor.AddChild(root_1, parameters);
        SkipNewLines();
        adaptor.AddChild(root_1, block().Tree);
        adaptor.AddChild(root_0, root_1);
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // returnStatement : 'return'^ expression? ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.statement_return returnStatement()
    {
        var retval = new GParser.statement_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        var root_1 = Node((IToken)Match(input, T__59, null));
        int LA_0 = input.LA(1);
        if (LA_0 != NL && LA_0 != T__61 && LA_0 != EOF)
            adaptor.AddChild(root_1, expression().Tree);
        adaptor.AddChild(root_0, root_1);
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // field : ID '.' ID ( '.' ID )? -> ^( FIELD ID ID ID? ) ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.field_return field()
    {
        var retval = new GParser.field_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        var root_1 = Node(FIELD, "FIELD");
        adaptor.AddChild(root_1, Node((IToken)Match(input, ID, Follow._ID_in_field342)));
        Match(input, T__45, Follow._45_in_field344);
        adaptor.AddChild(root_1, Node((IToken)Match(input, ID, Follow._ID_in_field346)));
        if (input.LA(1) == T__45 && input.LA(2) == ID)
        {
            Match(input, T__45, Follow._45_in_field349);
            adaptor.AddChild(root_1, Node((IToken)Match(input, ID, Follow._ID_in_field351)));
        }
        adaptor.AddChild(root_0, root_1);
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // call : ID ( '.' ID )? '(' arguments? ')' -> ^( FUNC_CALL ID ID? arguments? ) ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.call_return call()
    {
        var retval = new GParser.call_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        var root_1 = Node(FUNC_CALL, "FUNC_CALL");
        adaptor.AddChild(root_1, Node((IToken)Match(input, ID, Follow._ID_in_call417)));
        if (input.LA(1) == T__45)
        {
            Match(input, T__45, Follow._45_in_call420);
            adaptor.AddChild(root_1, Node((IToken)Match(input, ID, Follow._ID_in_call422)));
        }
        Match(input, TOKEN_OPEN_PAREN, Follow._TOKEN_OPEN_PAREN_in_call426);
        if (input.LA(1) != TOKEN_CLOSE_PAREN)
        {
            var args = arguments().Tree;
            if (args.IsNil)
            {
                for (int i = 0; i < args.ChildCount; i++)
                    adaptor.AddChild(root_1, args.GetChild(i));
            }
            else
            {
                adaptor.AddChild(root_1, args);
            }
        }
        Match(input, TOKEN_CLOSE_PAREN, Follow._TOKEN_CLOSE_PAREN_in_call430);
        adaptor.AddChild(root_0, root_1);
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // arguments : argument ( ',' argument )* ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.arguments_return arguments()
    {
        var retval = new GParser.arguments_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        adaptor.AddChild(root_0, argument().Tree);
        while (input.LA(1) == TOKEN_COMMA)
        {
            Match(input, TOKEN_COMMA, Follow._TOKEN_COMMA_in_arguments471);
            adaptor.AddChild(root_0, argument().Tree);
        }
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // argument : expression -> ^( ARG expression ) ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.argument_return argument()
    {
        var retval = new GParser.argument_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        var root_1 = Node(ARG, "ARG");
        adaptor.AddChild(root_1, expression().Tree);
        adaptor.AddChild(root_0, root_1);
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // assignment : type ID ASSIGN^ expression | ( ID | field ) ASSIGN^ expression ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.assignment_return assignment()
    {
        var retval = new GParser.assignment_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        var children = new System.Collections.Generic.List<Antlr.Runtime.Tree.CommonTree>();
        if (IsType(input.LA(1)))
        {
            children.Add(type().Tree);
            children.Add(Node((IToken)Match(input, ID, Follow._ID_in_assignment526)));
        }
        else if (input.LA(2) == T__45)
        {
            children.Add(field().Tree);
        }
        else
        {
            children.Add(Node((IToken)Match(input, ID, Follow._ID_in_assignment526)));
        }
        var root_1 = Node((IToken)Match(input, ASSIGN, Follow._ASSIGN_in_assignment534));
        foreach (var child in children)
            adaptor.AddChild(root_1, child);
        adaptor.AddChild(root_1, expression().Tree);
        adaptor.AddChild(root_0, root_1);
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // writeln : 'writeln'^ '(' ! expression ')' ! ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.writeln_return writeln()
    {
        var retval = new GParser.writeln_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        var root_1 = Node((IToken)Match(input, T__54, Follow._54_in_writeln556));
        Match(input, TOKEN_OPEN_PAREN, Follow._TOKEN_OPEN_PAREN_in_writeln559);
        adaptor.AddChild(root_1, expression().Tree);
        Match(input, TOKEN_CLOSE_PAREN, Follow._TOKEN_CLOSE_PAREN_in_writeln564);
        adaptor.AddChild(root_0, root_1);
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // term : call | field | ID | '(' ! expression ')' ! | INT | FLOAT | STRING | CHAR | 'true' | 'false' | 'null' ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.term_return term()
    {
        var retval = new GParser.term_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        int LA7_0 = input.LA(1);
        switch (LA7_0)
        {
            case ID:
                {
                    int k = 2;
                    while (input.LA(k) == T__45 && input.LA(k + 1) == ID)
                        k += 2;
                    if (input.LA(k) == TOKEN_OPEN_PAREN && k <= 4)
                        adaptor.AddChild(root_0, call().Tree);
                    else if (k > 2)
                        adaptor.AddChild(root_0, field().Tree);
                    else
                        adaptor.AddChild(root_0, Node((IToken)Match(input, ID, Follow._ID_in_term607)));
                }
                break;
            case TOKEN_OPEN_PAREN:
                Match(input, TOKEN_OPEN_PAREN, Follow._TOKEN_OPEN_PAREN_in_term617);
                adaptor.AddChild(root_0, expression().Tree);
                Match(input, TOKEN_CLOSE_PAREN, Follow._TOKEN_CLOSE_PAREN_in_term622);
                break;
            case INT:
            case FLOAT:
            case STRING:
            case CHAR:
            case T__48:
            case T__53:
            case T__55:
                adaptor.AddChild(root_0, Node(input.LT(1)));
                input.Consume();
                break;
            default:
                throw new NoViableAltException("", 7, 0, input);
        }
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // negation : NOT^ * term ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.negation_return negation()
    {
        var retval = new GParser.negation_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        if (input.LA(1) == NOT)
        {
            var root_1 = Node((IToken)Match(input, NOT, Follow._NOT_in_negation703));
            adaptor.AddChild(root_1, negation().Tree);
            adaptor.AddChild(root_0, root_1);
        }
        else
        {
            adaptor.AddChild(root_0, term().Tree);
        }
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // unary : ( AND ! | SUBTRACT^ )? negation ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.unary_return unary()
    {
        var retval = new GParser.unary_return(this);
        retval.Start = (CommonToken)input.LT(1);
        Antlr.Runtime.Tree.CommonTree root_0 = (Antlr.Runtime.Tree.CommonTree)adaptor.Nil();
        int LA10_0 = input.LA(1);
        if (LA10_0 == AND)
        {
            Match(input, AND, Follow._AND_in_unary729);
            adaptor.AddChild(root_0, unary().Tree);
        }
        else if (LA10_0 == SUBTRACT)
        {
            var root_1 = Node((IToken)Match(input, SUBTRACT, Follow._SUBTRACT_in_unary734));
            adaptor.AddChild(root_1, unary().Tree);
            adaptor.AddChild(root_0, root_1);
        }
        else
        {
            adaptor.AddChild(root_0, negation().Tree);
        }
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    /// <summary>
    /// One level of left-associative binary operators: operand ( ( op1 | op2 ... )^ operand )*.
    /// </summary>
    Antlr.Runtime.Tree.CommonTree BinaryLevel(System.Func<Antlr.Runtime.Tree.CommonTree> operand, params int[] operators)
    {
        var left = operand();
        while (System.Array.IndexOf(operators, input.LA(1)) >= 0)
        {
            var root_1 = Node(input.LT(1));
            input.Consume();
            adaptor.AddChild(root_1, left);
            adaptor.AddChild(root_1, operand());
            left = root_1;
        }
        return left;
    }

    // multiply : unary ( ( MULTIPLY | DIVIDE | MODULO )^ unary )* ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.multiply_return multiply()
    {
        var retval = new GParser.multiply_return(this);
        retval.Start = (CommonToken)input.LT(1);
        var root_0 = BinaryLevel(() => unary().Tree, MULTIPLY, DIVIDE, MODULO);
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // binary : multiply ( ( AND | SUBTRACT )^ multiply )* ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.binary_return binary()
    {
        var retval = new GParser.binary_return(this);
        retval.Start = (CommonToken)input.LT(1);
        var root_0 = BinaryLevel(() => multiply().Tree, AND, SUBTRACT);
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // relation : binary ( ( EQUAL | NOT_EQUAL | LESS_THAN | LESS_THAN_OR_EQUALS | GREATER_THAN_OR_EQUALS | GREATER_THAN )^ binary )* ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.relation_return relation()
    {
        var retval = new GParser.relation_return(this);
        retval.Start = (CommonToken)input.LT(1);
        var root_0 = BinaryLevel(() => binary().Tree, EQUAL, NOT_EQUAL, LESS_THAN, LESS_THAN_OR_EQUALS, GREATER_THAN_OR_EQUALS, GREATER_THAN);
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    // expression : relation ( ( AND_ALSO | '||' )^ relation )* ;
    [MethodImpl(MethodImplOptions.NoInlining)]
    private GParser.expression_return expression()
    {
        var retval = new GParser.expression_return(this);
        retval.Start = (CommonToken)input.LT(1);
        var root_0 = BinaryLevel(() => relation().Tree, AND_ALSO, T__44);
        retval.Tree = Finish(retval, root_0);
        return retval;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void synpred12_G_fragment()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void synpred16_G_fragment()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void synpred17_G_fragment()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void synpred18_G_fragment()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void synpred28_G_fragment()
    {
    }

    private GParser.DFA3 dfa3;

    private GParser.DFA7 dfa7;

    private class DFA3 : Antlr.Runtime.DFA
    {
        private const string DFA3_eotS = "\t\uFFFF";

        private const string DFA3_eofS = "\t\uFFFF";

        private const string DFA3_minS = "";

        private const string DFA3_maxS = "";

        private const string DFA3_acceptS = "";

        private const string DFA3_specialS = "\t\uFFFF}>";

        private static readonly string[] DFA3_transitionS = new string[]
        {
        };

        private static readonly short[] DFA3_eot = DFA.UnpackEncodedString("\t\uFFFF");

        private static readonly short[] DFA3_eof = DFA.UnpackEncodedString("\t\uFFFF");

        private static readonly char[] DFA3_min = DFA.UnpackEncodedStringToUnsignedChars(GParser.DFA3.DFA3_minS);

        private static readonly char[] DFA3_max = DFA.UnpackEncodedStringToUnsignedChars(GParser.DFA3.DFA3_maxS);

        private static readonly short[] DFA3_accept = DFA.UnpackEncodedString("");

        private static readonly short[] DFA3_special = DFA.UnpackEncodedString("\t\uFFFF}>");

        private static readonly short[][] DFA3_transition;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static DFA3()
        {
            int num = GParser.DFA3.DFA3_transitionS.Length;
            GParser.DFA3.DFA3_transition = new short[num][];
            for (int i = 0; i < num; i++)
            {
                GParser.DFA3.DFA3_transition[i] = DFA.UnpackEncodedString(GParser.DFA3.DFA3_transitionS[i]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DFA3(BaseRecognizer recognizer)
        {
            this.recognizer = recognizer;
            this.decisionNumber = 3;
            this.eot = GParser.DFA3.DFA3_eot;
            this.eof = GParser.DFA3.DFA3_eof;
            this.min = GParser.DFA3.DFA3_min;
            this.max = GParser.DFA3.DFA3_max;
            this.accept = GParser.DFA3.DFA3_accept;
            this.special = GParser.DFA3.DFA3_special;
            this.transition = GParser.DFA3.DFA3_transition;
        }

        public override string Description
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Error(NoViableAltException nvae)
        {
        }
    }

    private class DFA7 : Antlr.Runtime.DFA
    {
        private const string DFA7_eotS = "\u0008\uFFFF";

        private const string DFA7_eofS = "\u0008\uFFFF";

        private const string DFA7_minS = "";

        private const string DFA7_maxS = "";

        private const string DFA7_acceptS = "";

        private const string DFA7_specialS = "";

        private static readonly string[] DFA7_transitionS = new string[]
        {
        };

        private static readonly short[] DFA7_eot = DFA.UnpackEncodedString("\u0008\uFFFF");

        private static readonly short[] DFA7_eof = DFA.UnpackEncodedString("\u0008\uFFFF");

        private static readonly char[] DFA7_min = DFA.UnpackEncodedStringToUnsignedChars(GParser.DFA7.DFA7_minS);

        private static readonly char[] DFA7_max = DFA.UnpackEncodedStringToUnsignedChars(GParser.DFA7.DFA7_maxS);

        private static readonly short[] DFA7_accept = DFA.UnpackEncodedString("");

        private static readonly short[] DFA7_special = DFA.UnpackEncodedString("");

        private static readonly short[][] DFA7_transition;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static DFA7()
        {
            int num = GParser.DFA7.DFA7_transitionS.Length;
            GParser.DFA7.DFA7_transition = new short[num][];
            for (int i = 0; i < num; i++)
            {
                GParser.DFA7.DFA7_transition[i] = DFA.UnpackEncodedString(GParser.DFA7.DFA7_transitionS[i]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DFA7(BaseRecognizer recognizer, SpecialStateTransitionHandler specialStateTransition)
            : base(specialStateTransition)
        {
            this.recognizer = recognizer;
            this.decisionNumber = 7;
            this.eot = GParser.DFA7.DFA7_eot;
            this.eof = GParser.DFA7.DFA7_eof;
            this.min = GParser.DFA7.DFA7_min;
            this.max = GParser.DFA7.DFA7_max;
            this.accept = GParser.DFA7.DFA7_accept;
            this.special = GParser.DFA7.DFA7_special;
            this.transition = GParser.DFA7.DFA7_transition;
        }

        public override string Description
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Error(NoViableAltException nvae)
        {
        }
    }

    private GParser.DFA10 dfa10;

    private class DFA10 : Antlr.Runtime.DFA
    {
        private const string DFA10_eotS = "\u000C\uFFFF";

        private const string DFA10_eofS = "\u000C\uFFFF";

        private const string DFA10_minS = "";

        private const string DFA10_maxS = "";

        private const string DFA10_acceptS = "";

        private const string DFA10_specialS = "";

        private static readonly string[] DFA10_transitionS = new string[]
        {
        };

        private static readonly short[] DFA10_eot = DFA.UnpackEncodedString("\u000C\uFFFF");

        private static readonly short[] DFA10_eof = DFA.UnpackEncodedString("\u000C\uFFFF");

        private static readonly char[] DFA10_min = DFA.UnpackEncodedStringToUnsignedChars(GParser.DFA10.DFA10_minS);

        private static readonly char[] DFA10_max = DFA.UnpackEncodedStringToUnsignedChars(GParser.DFA10.DFA10_maxS);

        private static readonly short[] DFA10_accept = DFA.UnpackEncodedString("");

        private static readonly short[] DFA10_special = DFA.UnpackEncodedString("");

        private static readonly short[][] DFA10_transition;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static DFA10()
        {
            int num = GParser.DFA10.DFA10_transitionS.Length;
            GParser.DFA10.DFA10_transition = new short[num][];
            for (int i = 0; i < num; i++)
            {
                GParser.DFA10.DFA10_transition[i] = DFA.UnpackEncodedString(GParser.DFA10.DFA10_transitionS[i]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DFA10(BaseRecognizer recognizer, SpecialStateTransitionHandler specialStateTransition)
            : base(specialStateTransition)
        {
            this.recognizer = recognizer;
            this.decisionNumber = 10;
            this.eot = GParser.DFA10.DFA10_eot;
            this.eof = GParser.DFA10.DFA10_eof;
            this.min = GParser.DFA10.DFA10_min;
            this.max = GParser.DFA10.DFA10_max;
            this.accept = GParser.DFA10.DFA10_accept;
            this.special = GParser.DFA10.DFA10_special;
            this.transition = GParser.DFA10.DFA10_transition;
        }

        public override string Description
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Error(NoViableAltException nvae)
        {
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void InitDFAs()
    {
    }

    private static class Follow
    {
        public static readonly BitSet _event_in_compileUnit157;

        public static readonly BitSet _set_in_type176;

        public static readonly BitSet _ID_in_event244;

        public static readonly BitSet _45_in_event246;

        public static readonly BitSet _ID_in_event248;

        public static readonly BitSet _eventdecl_rule_in_event250;

        public static readonly BitSet _statement_in_event252;

        public static readonly BitSet _NL_in_event254;

        public static readonly BitSet _LAMBDA_in_eventdecl_rule283;

        public static readonly BitSet _assignment_in_statement308;

        public static readonly BitSet _writeln_in_statement312;

        public static readonly BitSet _call_in_statement316;

        public static readonly BitSet _ID_in_field342;

        public static readonly BitSet _45_in_field344;

        public static readonly BitSet _ID_in_field346;

        public static readonly BitSet _45_in_field349;

        public static readonly BitSet _ID_in_field351;

        public static readonly BitSet _ID_in_call385;

        public static readonly BitSet _45_in_call388;

        public static readonly BitSet _ID_in_call390;

        public static readonly BitSet _TOKEN_OPEN_PAREN_in_call394;

        public static readonly BitSet _TOKEN_CLOSE_PAREN_in_call396;

        public static readonly BitSet _ID_in_call417;

        public static readonly BitSet _45_in_call420;

        public static readonly BitSet _ID_in_call422;

        public static readonly BitSet _TOKEN_OPEN_PAREN_in_call426;

        public static readonly BitSet _arguments_in_call428;

        public static readonly BitSet _TOKEN_CLOSE_PAREN_in_call430;

        public static readonly BitSet _argument_in_arguments468;

        public static readonly BitSet _TOKEN_COMMA_in_arguments471;

        public static readonly BitSet _argument_in_arguments474;

        public static readonly BitSet _expression_in_argument495;

        public static readonly BitSet _ID_in_assignment526;

        public static readonly BitSet _field_in_assignment530;

        public static readonly BitSet _ASSIGN_in_assignment534;

        public static readonly BitSet _expression_in_assignment537;

        public static readonly BitSet _54_in_writeln556;

        public static readonly BitSet _TOKEN_OPEN_PAREN_in_writeln559;

        public static readonly BitSet _expression_in_writeln562;

        public static readonly BitSet _TOKEN_CLOSE_PAREN_in_writeln564;

        public static readonly BitSet _call_in_term587;

        public static readonly BitSet _field_in_term597;

        public static readonly BitSet _ID_in_term607;

        public static readonly BitSet _TOKEN_OPEN_PAREN_in_term617;

        public static readonly BitSet _expression_in_term620;

        public static readonly BitSet _TOKEN_CLOSE_PAREN_in_term622;

        public static readonly BitSet _INT_in_term633;

        public static readonly BitSet _FLOAT_in_term643;

        public static readonly BitSet _STRING_in_term653;

        public static readonly BitSet _CHAR_in_term663;

        public static readonly BitSet _53_in_term673;

        public static readonly BitSet _48_in_term683;

        public static readonly BitSet _NOT_in_negation703;

        public static readonly BitSet _term_in_negation706;

        public static readonly BitSet _AND_in_unary729;

        public static readonly BitSet _SUBTRACT_in_unary734;

        public static readonly BitSet _negation_in_unary739;

        public static readonly BitSet _unary_in_multiply761;

        public static readonly BitSet _MULTIPLY_in_multiply765;

        public static readonly BitSet _DIVIDE_in_multiply770;

        public static readonly BitSet _MODULO_in_multiply775;

        public static readonly BitSet _unary_in_multiply779;

        public static readonly BitSet _multiply_in_binary801;

        public static readonly BitSet _AND_in_binary805;

        public static readonly BitSet _SUBTRACT_in_binary810;

        public static readonly BitSet _multiply_in_binary814;

        public static readonly BitSet _binary_in_relation836;

        public static readonly BitSet _EQUAL_in_relation840;

        public static readonly BitSet _NOT_EQUAL_in_relation845;

        public static readonly BitSet _LESS_THAN_in_relation850;

        public static readonly BitSet _LESS_THAN_OR_EQUALS_in_relation855;

        public static readonly BitSet _GREATER_THAN_OR_EQUALS_in_relation860;

        public static readonly BitSet _GREATER_THAN_in_relation865;

        public static readonly BitSet _binary_in_relation869;

        public static readonly BitSet _relation_in_expression891;

        public static readonly BitSet _AND_ALSO_in_expression895;

        public static readonly BitSet _44_in_expression900;

        public static readonly BitSet _relation_in_expression904;

        public static readonly BitSet _ID_in_synpred12_G385;

        public static readonly BitSet _45_in_synpred12_G388;

        public static readonly BitSet _ID_in_synpred12_G390;

        public static readonly BitSet _TOKEN_OPEN_PAREN_in_synpred12_G394;

        public static readonly BitSet _TOKEN_CLOSE_PAREN_in_synpred12_G396;

        public static readonly BitSet _call_in_synpred16_G587;

        public static readonly BitSet _field_in_synpred17_G597;

        public static readonly BitSet _ID_in_synpred18_G607;

        public static readonly BitSet _set_in_synpred28_G728;

        public static readonly BitSet _negation_in_synpred28_G739;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Follow()
        {
        }
    }
}
}
