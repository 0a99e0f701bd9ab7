namespace Pelvedor.Scripting.Compiler
{
#pragma warning disable 168, 219
#pragma warning disable 164
#pragma warning disable 612
#pragma warning disable IDE1006

	using System;
	using System.Collections;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using Antlr.Runtime;
	using Antlr.Runtime.Tree;
	using Pelvedor.Scripting.Expressions;
	using Pelvedor.Scripting.Statements;

	[GeneratedCode("ANTLR", "3.3.1.7705")]
	public class TreeParser : Antlr.Runtime.Tree.TreeParser
	{
	    internal static readonly string[] tokenNames = new string[] {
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
		"WS"
	};

	    public const int EOF=-1;
	    public const int AND=4;
	    public const int AND_ALSO=5;
	    public const int ARG=6;
	    public const int ASSIGN=7;
	    public const int CHAR=8;
	    public const int COMMENT=9;
	    public const int DIVIDE=10;
	    public const int EQUAL=11;
	    public const int EQUALS=12;
	    public const int ESC_SEQ=13;
	    public const int EVENT_DECL=14;
	    public const int EXPONENT=15;
	    public const int FIELD=16;
	    public const int FLOAT=17;
	    public const int FUNC_CALL=18;
	    public const int GREATER_THAN=19;
	    public const int GREATER_THAN_OR_EQUALS=20;
	    public const int HEX_DIGIT=21;
	    public const int ID=22;
	    public const int INT=23;
	    public const int LAMBDA=24;
	    public const int LESS_THAN=25;
	    public const int LESS_THAN_OR_EQUALS=26;
	    public const int MODULO=27;
	    public const int MULTIPLY=28;
	    public const int NL=29;
	    public const int NOT=30;
	    public const int NOT_EQUAL=31;
	    public const int OCTAL_ESC=32;
	    public const int OR_ELSE=33;
	    public const int PARAM_ASSIGN=34;
	    public const int STRING=35;
	    public const int SUBTRACT=36;
	    public const int SUB_FUNC_CALL=37;
	    public const int TOKEN_CLOSE_PAREN=38;
	    public const int TOKEN_COLON=39;
	    public const int TOKEN_COMMA=40;
	    public const int TOKEN_OPEN_PAREN=41;
	    public const int UNICODE_ESC=42;
	    public const int WS=43;
	    public const int T__44=44;
	    public const int T__45=45;
	    public const int T__46=46;
	    public const int T__47=47;
	    public const int T__48=48;
	    public const int T__49=49;
	    public const int T__50=50;
	    public const int T__51=51;
	    public const int T__52=52;
	    public const int T__53=53;
	    public const int T__54=54;
	    

	    public TreeParser( ITreeNodeStream input )
	    	: base( input )
	    {
	    
	    }
	    

	public ITreeAdaptor TreeAdaptor
	{
		set
		{
		    this.adaptor = value;
			}
	}

	public override string[] TokenNames {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return TreeParser.tokenNames; }
	}

	public override string GrammarFileName {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return "Python3Tree.g3"; }
	}


	#region Custom members
	
	// custom members added to the parser
	Antlr.Runtime.Tree.ITreeAdaptor adaptor;
	Scope currentScope;
	public Action<string> writeLineAction;

	#endregion
	
	#region Rules

	public const int T__55=55;
	public const int T__56=56;
	public const int T__57=57;
	public const int T__58=58;
	public const int T__59=59;
	public const int T__60=60;
	public const int T__61=61;
	public const int BLOCK=62;
	public const int PARAMS=63;

	public TreeParser( ITreeNodeStream input, Scope scope, Action<string> writeLine )
		: this( input )
	{
		currentScope = scope;
		writeLineAction = writeLine;
	}

	/// <summary>
	/// Builds the statements of the given nodes anew, so each run of an event or function gets its
	/// own statement objects.
	/// </summary>
	List<Statement> Build( IEnumerable<CommonTree> nodes )
	{
		var statements = new List<Statement>();
		foreach ( var node in nodes )
		{
			var walker = new TreeParser( new CommonTreeNodeStream( node ), currentScope, writeLineAction );
			statements.Add( walker.statement().statement );
		}
		return statements;
	}

	static IEnumerable<CommonTree> Children( CommonTree node, int from )
	{
		for ( int i = from; i < node.ChildCount; i++ )
			yield return (CommonTree)node.GetChild( i );
	}

	// compileUnit returns [List<EventListener> eventListeners, Scope scope] : ( event | function | statement )* ;
	public TreeParser.compileUnit_return compileUnit()
	{
		var retval = new TreeParser.compileUnit_return( this );
		retval.Start = (CommonTree)input.LT( 1 );
		retval.eventListeners = new List<EventListener>();
		retval.statements = new List<Statement>();
		retval.scope = currentScope;
		while ( true )
		{
			int LA1_0 = input.LA( 1 );
			if ( LA1_0 == TokenTypes.EndOfFile )
				break;
			if ( LA1_0 == EVENT_DECL )
				retval.eventListeners.Add( @event().eventListener );
			else if ( LA1_0 == T__58 )
				function();
			else
				retval.statements.Add( statement().statement );
		}
		return retval;
	}

	// event returns [EventListener eventListener] : ^( EVENT_DECL ID ID statement* ) ;
	private TreeParser.event_return @event()
	{
		var retval = new TreeParser.event_return( this );
		retval.Start = (CommonTree)input.LT( 1 );
		var node = (CommonTree)Match( input, EVENT_DECL, Follow._EVENT_DECL_in_event130 );
		Match( input, TokenTypes.Down, null );
		var name = (CommonTree)Match( input, ID, Follow._ID_in_event142 );
		var evt = (CommonTree)Match( input, ID, Follow._ID_in_event154 );
		while ( input.LA( 1 ) != TokenTypes.Up )
			statement();
		Match( input, TokenTypes.Up, null );
		var body = new BlockStatement( () => Build( Children( node, 2 ) ) );
		retval.eventListener = new EventListener( currentScope, name.Text, evt.Text, body );
		return retval;
	}

	// function : ^( 'function' ID ^( PARAMS ID* ) ^( BLOCK statement* ) ) ;
	private void function()
	{
		var node = (CommonTree)Match( input, T__58, null );
		Match( input, TokenTypes.Down, null );
		var name = (CommonTree)Match( input, ID, null );
		var parameters = new List<string>();
		Match( input, PARAMS, null );
		if ( input.LA( 1 ) == TokenTypes.Down )
		{
			Match( input, TokenTypes.Down, null );
			while ( input.LA( 1 ) == ID )
				parameters.Add( ( (CommonTree)Match( input, ID, null ) ).Text );
			Match( input, TokenTypes.Up, null );
		}
		var bodyNode = (CommonTree)input.LT( 1 );
		block();
		Match( input, TokenTypes.Up, null );

		var scope = currentScope;
		var symbol = new Pelvedor.Scripting.Internals.FunctionSymbol( name.Text );
		symbol.Build = () =>
		{
			var statements = new List<Statement>();
			var symbols = new List<Pelvedor.Scripting.Internals.VariableSymbol>();
			foreach ( var parameter in parameters )
			{
				statements.Add( new ParameterStatement( parameter ) );
				symbols.Add( new Pelvedor.Scripting.Internals.VariableSymbol( parameter ) );
			}
			statements.AddRange( Build( Children( bodyNode, 0 ) ) );
			return new FunctionStatement( scope, name.Text, typeof( object ), symbols, statements );
		};
		scope.AddSymbol( symbol );
	}

	// statement returns [Statement statement] : assignment | writeln | call | ifStatement | returnStatement ;
	private TreeParser.statement_return statement()
	{
		var retval = new TreeParser.statement_return( this );
		retval.Start = (CommonTree)input.LT( 1 );
		switch ( input.LA( 1 ) )
		{
			case ASSIGN:
				retval.statement = assignment().statement;
				break;
			case T__54:
				retval.statement = writeln().statement;
				break;
			case FUNC_CALL:
				retval.statement = call().statement;
				break;
			case T__56:
				retval.statement = ifStatement();
				break;
			case T__59:
				retval.statement = returnStatement();
				break;
			default:
				throw new NoViableAltException( "", 2, 0, input );
		}
		return retval;
	}

	// block returns [List<Statement> statements] : ^( BLOCK statement* ) ;
	private List<Statement> block()
	{
		var statements = new List<Statement>();
		Match( input, BLOCK, null );
		if ( input.LA( 1 ) == TokenTypes.Down )
		{
			Match( input, TokenTypes.Down, null );
			while ( input.LA( 1 ) != TokenTypes.Up )
				statements.Add( statement().statement );
			Match( input, TokenTypes.Up, null );
		}
		return statements;
	}

	// ifStatement : ^( 'if' expression block block? ) ;
	private Statement ifStatement()
	{
		Match( input, T__56, null );
		Match( input, TokenTypes.Down, null );
		var condition = expression().expression;
		var trueStatements = block();
		List<Statement> falseStatements = null;
		if ( input.LA( 1 ) == BLOCK )
			falseStatements = block();
		Match( input, TokenTypes.Up, null );
		return new IfStatement( condition, trueStatements, falseStatements );
	}

	// returnStatement : ^( 'return' expression? ) ;
	private Statement returnStatement()
	{
		Match( input, T__59, null );
		Expression value = new ConstantExpression( null );
		if ( input.LA( 1 ) == TokenTypes.Down )
		{
			Match( input, TokenTypes.Down, null );
			value = expression().expression;
			Match( input, TokenTypes.Up, null );
		}
		return new ReturnStatement( value );
	}

	/// <summary>
	/// ^( FUNC_CALL ID ID? arguments? ): a plain call names the function; a dotted one names the
	/// object first and its method second.
	/// </summary>
	void callParts( out string name, out List<string> fields, out List<Expression> arguments )
	{
		var first = (CommonTree)Match( input, ID, Follow._ID_in_call314 );
		fields = new List<string>();
		name = first.Text;
		if ( input.LA( 1 ) == ID )
		{
			fields.Add( first.Text );
			name = ( (CommonTree)Match( input, ID, Follow._ID_in_call327 ) ).Text;
		}
		arguments = new List<Expression>();
		if ( input.LA( 1 ) == ARG )
			arguments = this.arguments().expressions;
	}

	// call returns [Statement statement] : ^( FUNC_CALL ID ID? arguments? ) ;
	private TreeParser.call_return call()
	{
		var retval = new TreeParser.call_return( this );
		retval.Start = (CommonTree)input.LT( 1 );
		Match( input, FUNC_CALL, Follow._FUNC_CALL_in_call310 );
		Match( input, TokenTypes.Down, null );
		string name;
		List<string> fields;
		List<Expression> arguments;
		callParts( out name, out fields, out arguments );
		Match( input, TokenTypes.Up, null );
		retval.statement = new ExpressionStatement( new FunctionCallExpression( name, fields, arguments ) );
		return retval;
	}

	// arguments returns [List<Expression> expressions] : ( ^( ARG expression ) )+ ;
	private TreeParser.arguments_return arguments()
	{
		var retval = new TreeParser.arguments_return( this );
		retval.Start = (CommonTree)input.LT( 1 );
		retval.expressions = new List<Expression>();
		while ( input.LA( 1 ) == ARG )
		{
			Match( input, ARG, Follow._ARG_in_arguments370 );
			Match( input, TokenTypes.Down, null );
			retval.expressions.Add( expression().expression );
			Match( input, TokenTypes.Up, null );
		}
		return retval;
	}

	// assignment returns [Statement statement] : ^( ASSIGN type ID expression ) | ^( ASSIGN ID expression ) | ^( ASSIGN field expression ) ;
	private TreeParser.assignment_return assignment()
	{
		var retval = new TreeParser.assignment_return( this );
		retval.Start = (CommonTree)input.LT( 1 );
		Match( input, ASSIGN, Follow._ASSIGN_in_assignment403 );
		Match( input, TokenTypes.Down, null );
		int LA5_0 = input.LA( 1 );
		if ( LA5_0 == ID )
		{
			var name = (CommonTree)Match( input, ID, Follow._ID_in_assignment437 );
			retval.statement = new AssignmentStatement( name.Text, expression().expression );
		}
		else if ( LA5_0 == FIELD )
		{
			var target = field().expression;
			retval.statement = new AssignmentStatement( target, expression().expression );
		}
		else
		{
			var declared = type();
			var name = (CommonTree)Match( input, ID, Follow._ID_in_assignment409 );
			retval.statement = new DeclarationStatement( name.Text, declared, expression().expression );
		}
		Match( input, TokenTypes.Up, null );
		return retval;
	}

	// writeln returns [Statement statement] : ^( 'writeln' expression ) ;
	private TreeParser.writeln_return writeln()
	{
		var retval = new TreeParser.writeln_return( this );
		retval.Start = (CommonTree)input.LT( 1 );
		Match( input, T__54, Follow._54_in_writeln506 );
		Match( input, TokenTypes.Down, null );
		retval.statement = new WriteLineStatement( writeLineAction, expression().expression );
		Match( input, TokenTypes.Up, null );
		return retval;
	}

	// field returns [Expression expression] : ^( FIELD ID ID+ ) ;
	private TreeParser.field_return field()
	{
		var retval = new TreeParser.field_return( this );
		retval.Start = (CommonTree)input.LT( 1 );
		Match( input, FIELD, Follow._FIELD_in_field549 );
		Match( input, TokenTypes.Down, null );
		var name = (CommonTree)Match( input, ID, Follow._ID_in_field553 );
		var fields = new List<string>();
		while ( input.LA( 1 ) == ID )
			fields.Add( ( (CommonTree)Match( input, ID, Follow._ID_in_field568 ) ).Text );
		Match( input, TokenTypes.Up, null );
		retval.expression = new FieldExpression( name.Text, fields );
		return retval;
	}

	static System.Linq.Expressions.ExpressionType? BinaryType( int type )
	{
		switch ( type )
		{
			case AND: return System.Linq.Expressions.ExpressionType.Add;
			case SUBTRACT: return System.Linq.Expressions.ExpressionType.Subtract;
			case MULTIPLY: return System.Linq.Expressions.ExpressionType.Multiply;
			case DIVIDE: return System.Linq.Expressions.ExpressionType.Divide;
			case MODULO: return System.Linq.Expressions.ExpressionType.Modulo;
			case EQUAL: return System.Linq.Expressions.ExpressionType.Equal;
			case NOT_EQUAL: return System.Linq.Expressions.ExpressionType.NotEqual;
			case LESS_THAN: return System.Linq.Expressions.ExpressionType.LessThan;
			case LESS_THAN_OR_EQUALS: return System.Linq.Expressions.ExpressionType.LessThanOrEqual;
			case GREATER_THAN: return System.Linq.Expressions.ExpressionType.GreaterThan;
			case GREATER_THAN_OR_EQUALS: return System.Linq.Expressions.ExpressionType.GreaterThanOrEqual;
			case AND_ALSO: return System.Linq.Expressions.ExpressionType.And;
			case T__44: return System.Linq.Expressions.ExpressionType.Or;
			default: return null;
		}
	}

	// expression returns [Expression expression] : ^( op expression expression ) | ^( SUBTRACT expression ) | ^( NOT expression ) | field | ^( FUNC_CALL ID ID? arguments? ) | INT | STRING | FLOAT | CHAR | ID | 'true' | 'false' | 'null' ;
	private TreeParser.expression_return expression()
	{
		var retval = new TreeParser.expression_return( this );
		retval.Start = (CommonTree)input.LT( 1 );
		int LA9_0 = input.LA( 1 );
		var binary = BinaryType( LA9_0 );
		if ( binary != null )
		{
			Match( input, LA9_0, null );
			Match( input, TokenTypes.Down, null );
			var left = expression().expression;
			if ( input.LA( 1 ) == TokenTypes.Up && LA9_0 == SUBTRACT )
				// ^( SUBTRACT expression ) is the negative: 0 - expression.
				retval.expression = new BinaryExpression( binary.Value, new ConstantExpression( 0 ), left );
			else
				retval.expression = new BinaryExpression( binary.Value, left, expression().expression );
			Match( input, TokenTypes.Up, null );
			return retval;
		}
		switch ( LA9_0 )
		{
			case NOT:
				Match( input, NOT, null );
				Match( input, TokenTypes.Down, null );
				// !x is x == false.
				retval.expression = new BinaryExpression( System.Linq.Expressions.ExpressionType.Equal, expression().expression, new ConstantExpression( false ) );
				Match( input, TokenTypes.Up, null );
				break;
			case FIELD:
				retval.expression = field().expression;
				break;
			case FUNC_CALL:
				{
					Match( input, FUNC_CALL, Follow._FUNC_CALL_in_expression747 );
					Match( input, TokenTypes.Down, null );
					string name;
					List<string> fields;
					List<Expression> arguments;
					callParts( out name, out fields, out arguments );
					Match( input, TokenTypes.Up, null );
					retval.expression = new FunctionCallExpression( name, fields, arguments );
				}
				break;
			case INT:
				retval.expression = new ConstantExpression( int.Parse( ( (CommonTree)Match( input, INT, Follow._INT_in_expression876 ) ).Text, System.Globalization.CultureInfo.InvariantCulture ) );
				break;
			case FLOAT:
				retval.expression = new ConstantExpression( double.Parse( ( (CommonTree)Match( input, FLOAT, Follow._FLOAT_in_expression916 ) ).Text, System.Globalization.CultureInfo.InvariantCulture ) );
				break;
			case STRING:
				retval.expression = new ConstantExpression( GLexer.Unquote( ( (CommonTree)Match( input, STRING, Follow._STRING_in_expression896 ) ).Text ) );
				break;
			case CHAR:
				retval.expression = new ConstantExpression( GLexer.Unquote( ( (CommonTree)Match( input, CHAR, Follow._CHAR_in_expression936 ) ).Text )[0] );
				break;
			case ID:
				retval.expression = new ParameterExpression( ( (CommonTree)Match( input, ID, Follow._ID_in_expression956 ) ).Text );
				break;
			case T__53:
				Match( input, T__53, Follow._53_in_expression976 );
				retval.expression = new ConstantExpression( true );
				break;
			case T__48:
				Match( input, T__48, Follow._48_in_expression996 );
				retval.expression = new ConstantExpression( false );
				break;
			case T__55:
				Match( input, T__55, null );
				retval.expression = new ConstantExpression( null );
				break;
			default:
				throw new NoViableAltException( "", 9, 0, input );
		}
		return retval;
	}

	// type : 'bool' | 'char' | 'float' | 'int' | 'object' | 'string' ;
	private Type type()
	{
		var node = (CommonTree)input.LT( 1 );
		switch ( input.LA( 1 ) )
		{
			case T__46: Match( input, T__46, Follow._46_in_type1109 ); return typeof( bool );
			case T__47: Match( input, T__47, Follow._47_in_type1069 ); return typeof( char );
			case T__49: Match( input, T__49, Follow._49_in_type1049 ); return typeof( double );
			case T__50: Match( input, T__50, Follow._50_in_type1029 ); return typeof( int );
			case T__51: Match( input, T__51, Follow._51_in_type1129 ); return typeof( object );
			case T__52: Match( input, T__52, Follow._52_in_type1089 ); return typeof( string );
			default: throw new MismatchedTreeNodeException( T__52, input );
		}
	}

	#endregion

	public sealed class compileUnit_return : TreeRuleReturnScope<CommonTree>, IAstRuleReturnScope<CommonTree>
	{
		public List<EventListener> eventListeners;
		public List<Statement> statements;
		public Scope scope;
		private CommonTree _tree;

		public compileUnit_return(TreeParser grammar)
		{
		}

		public CommonTree Tree
		{
			get
			{
				return this._tree;
			}
			set
			{
				this._tree = value;
			}
		}

		object Antlr.Runtime.IAstRuleReturnScope.Tree
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _tree; }
		}
	}

	private static class Follow
	{
		public static readonly BitSet _event_in_compileUnit100;
		public static readonly BitSet _EVENT_DECL_in_event130;
		public static readonly BitSet _ID_in_event142;
		public static readonly BitSet _ID_in_event154;
		public static readonly BitSet _statement_in_event166;
		public static readonly BitSet _assignment_in_statement228;
		public static readonly BitSet _writeln_in_statement242;
		public static readonly BitSet _call_in_statement256;
		public static readonly BitSet _FUNC_CALL_in_call310;
		public static readonly BitSet _ID_in_call314;
		public static readonly BitSet _ID_in_call327;
		public static readonly BitSet _arguments_in_call338;
		public static readonly BitSet _ARG_in_arguments370;
		public static readonly BitSet _expression_in_arguments374;
		public static readonly BitSet _ASSIGN_in_assignment403;
		public static readonly BitSet _type_in_assignment407;
		public static readonly BitSet _ID_in_assignment409;
		public static readonly BitSet _expression_in_assignment413;
		public static readonly BitSet _ASSIGN_in_assignment435;
		public static readonly BitSet _ID_in_assignment437;
		public static readonly BitSet _expression_in_assignment441;
		public static readonly BitSet _ASSIGN_in_assignment463;
		public static readonly BitSet _field_in_assignment467;
		public static readonly BitSet _expression_in_assignment471;
		public static readonly BitSet _54_in_writeln506;
		public static readonly BitSet _expression_in_writeln510;
		public static readonly BitSet _FIELD_in_field549;
		public static readonly BitSet _ID_in_field553;
		public static readonly BitSet _ID_in_field568;
		public static readonly BitSet _AND_in_expression605;
		public static readonly BitSet _expression_in_expression609;
		public static readonly BitSet _expression_in_expression613;
		public static readonly BitSet _SUBTRACT_in_expression635;
		public static readonly BitSet _expression_in_expression639;
		public static readonly BitSet _expression_in_expression643;
		public static readonly BitSet _MULTIPLY_in_expression665;
		public static readonly BitSet _expression_in_expression669;
		public static readonly BitSet _expression_in_expression673;
		public static readonly BitSet _DIVIDE_in_expression695;
		public static readonly BitSet _expression_in_expression699;
		public static readonly BitSet _expression_in_expression703;
		public static readonly BitSet _field_in_expression725;
		public static readonly BitSet _FUNC_CALL_in_expression747;
		public static readonly BitSet _ID_in_expression751;
		public static readonly BitSet _ID_in_expression756;
		public static readonly BitSet _arguments_in_expression765;
		public static readonly BitSet _EQUAL_in_expression787;
		public static readonly BitSet _expression_in_expression791;
		public static readonly BitSet _expression_in_expression795;
		public static readonly BitSet _NOT_EQUAL_in_expression817;
		public static readonly BitSet _expression_in_expression821;
		public static readonly BitSet _expression_in_expression825;
		public static readonly BitSet _AND_ALSO_in_expression847;
		public static readonly BitSet _expression_in_expression851;
		public static readonly BitSet _expression_in_expression855;
		public static readonly BitSet _INT_in_expression876;
		public static readonly BitSet _STRING_in_expression896;
		public static readonly BitSet _FLOAT_in_expression916;
		public static readonly BitSet _CHAR_in_expression936;
		public static readonly BitSet _ID_in_expression956;
		public static readonly BitSet _53_in_expression976;
		public static readonly BitSet _48_in_expression996;
		public static readonly BitSet _50_in_type1029;
		public static readonly BitSet _49_in_type1049;
		public static readonly BitSet _47_in_type1069;
		public static readonly BitSet _52_in_type1089;
		public static readonly BitSet _46_in_type1109;
		public static readonly BitSet _51_in_type1129;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static Follow()
		{
			ulong[] data0 = new ulong[]{4623896223868272384UL, 211106232549888UL};
			_event_in_compileUnit100 = new BitSet(data0);
			ulong[] data1 = new ulong[]{16384UL};
			_EVENT_DECL_in_event130 = new BitSet(data1);
			ulong[] data2 = new ulong[]{4194304UL};
			_ID_in_event142 = new BitSet(data2);
			ulong[] data3 = new ulong[]{67108864UL};
			_ID_in_event154 = new BitSet(data3);
			ulong[] data4 = new ulong[]{16176UL};
			_statement_in_event166 = new BitSet(data4);
			ulong[] data5 = new ulong[]{128UL};
			_assignment_in_statement228 = new BitSet(data5);
			ulong[] data6 = new ulong[]{34359738368UL};
			_writeln_in_statement242 = new BitSet(data6);
			ulong[] data7 = new ulong[]{262144UL};
			_call_in_statement256 = new BitSet(data7);
			ulong[] data8 = new ulong[]{262144UL};
			_FUNC_CALL_in_call310 = new BitSet(data8);
			ulong[] data9 = new ulong[]{4194304UL};
			_ID_in_call314 = new BitSet(data9);
			ulong[] data10 = new ulong[]{4194304UL};
			_ID_in_call327 = new BitSet(data10);
			ulong[] data11 = new ulong[]{64UL};
			_arguments_in_call338 = new BitSet(data11);
			ulong[] data12 = new ulong[]{64UL};
			_ARG_in_arguments370 = new BitSet(data12);
			ulong[] data13 = new ulong[]{39448109928448UL, 10301201096044047UL};
			_expression_in_arguments374 = new BitSet(data13);
			ulong[] data14 = new ulong[]{128UL};
			_ASSIGN_in_assignment403 = new BitSet(data14);
			ulong[] data15 = new ulong[]{562949953421312UL, 211106291269632UL};
			_type_in_assignment407 = new BitSet(data15);
			ulong[] data16 = new ulong[]{4194304UL};
			_ID_in_assignment409 = new BitSet(data16);
			ulong[] data17 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_assignment413 = new BitSet(data17);
			ulong[] data18 = new ulong[]{128UL};
			_ASSIGN_in_assignment435 = new BitSet(data18);
			ulong[] data19 = new ulong[]{4194304UL};
			_ID_in_assignment437 = new BitSet(data19);
			ulong[] data20 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_assignment441 = new BitSet(data20);
			ulong[] data21 = new ulong[]{128UL};
			_ASSIGN_in_assignment463 = new BitSet(data21);
			ulong[] data22 = new ulong[]{65536UL};
			_field_in_assignment467 = new BitSet(data22);
			ulong[] data23 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_assignment471 = new BitSet(data23);
			ulong[] data24 = new ulong[]{0UL, 4UL};
			_54_in_writeln506 = new BitSet(data24);
			ulong[] data25 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_writeln510 = new BitSet(data25);
			ulong[] data26 = new ulong[]{65536UL};
			_FIELD_in_field549 = new BitSet(data26);
			ulong[] data27 = new ulong[]{4194304UL};
			_ID_in_field553 = new BitSet(data27);
			ulong[] data28 = new ulong[]{4194304UL};
			_ID_in_field568 = new BitSet(data28);
			ulong[] data29 = new ulong[]{16UL};
			_AND_in_expression605 = new BitSet(data29);
			ulong[] data30 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_expression609 = new BitSet(data30);
			ulong[] data31 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_expression613 = new BitSet(data31);
			ulong[] data32 = new ulong[]{68719476736UL};
			_SUBTRACT_in_expression635 = new BitSet(data32);
			ulong[] data33 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_expression639 = new BitSet(data33);
			ulong[] data34 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_expression643 = new BitSet(data34);
			ulong[] data35 = new ulong[]{268435456UL};
			_MULTIPLY_in_expression665 = new BitSet(data35);
			ulong[] data36 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_expression669 = new BitSet(data36);
			ulong[] data37 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_expression673 = new BitSet(data37);
			ulong[] data38 = new ulong[]{1024UL};
			_DIVIDE_in_expression695 = new BitSet(data38);
			ulong[] data39 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_expression699 = new BitSet(data39);
			ulong[] data40 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_expression703 = new BitSet(data40);
			ulong[] data41 = new ulong[]{65536UL};
			_field_in_expression725 = new BitSet(data41);
			ulong[] data42 = new ulong[]{262144UL};
			_FUNC_CALL_in_expression747 = new BitSet(data42);
			ulong[] data43 = new ulong[]{4194304UL};
			_ID_in_expression751 = new BitSet(data43);
			ulong[] data44 = new ulong[]{4194304UL};
			_ID_in_expression756 = new BitSet(data44);
			ulong[] data45 = new ulong[]{64UL};
			_arguments_in_expression765 = new BitSet(data45);
			ulong[] data46 = new ulong[]{2048UL};
			_EQUAL_in_expression787 = new BitSet(data46);
			ulong[] data47 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_expression791 = new BitSet(data47);
			ulong[] data48 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_expression795 = new BitSet(data48);
			ulong[] data49 = new ulong[]{2147483648UL};
			_NOT_EQUAL_in_expression817 = new BitSet(data49);
			ulong[] data50 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_expression821 = new BitSet(data50);
			ulong[] data51 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_expression825 = new BitSet(data51);
			ulong[] data52 = new ulong[]{32UL};
			_AND_ALSO_in_expression847 = new BitSet(data52);
			ulong[] data53 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_expression851 = new BitSet(data53);
			ulong[] data54 = new ulong[]{39448109928448UL, 10301241463595519UL};
			_expression_in_expression855 = new BitSet(data54);
			ulong[] data55 = new ulong[]{8388608UL};
			_INT_in_expression876 = new BitSet(data55);
			ulong[] data56 = new ulong[]{549755813888UL};
			_STRING_in_expression896 = new BitSet(data56);
			ulong[] data57 = new ulong[]{131072UL};
			_FLOAT_in_expression916 = new BitSet(data57);
			ulong[] data58 = new ulong[]{256UL};
			_CHAR_in_expression936 = new BitSet(data58);
			ulong[] data59 = new ulong[]{4194304UL};
			_ID_in_expression956 = new BitSet(data59);
			ulong[] data60 = new ulong[]{0UL, 2097152UL};
			_53_in_expression976 = new BitSet(data60);
			ulong[] data61 = new ulong[]{16UL, 65536UL};
			_48_in_expression996 = new BitSet(data61);
			ulong[] data62 = new ulong[]{512UL, 262144UL};
			_50_in_type1029 = new BitSet(data62);
			ulong[] data63 = new ulong[]{562949953421312UL, 262144UL};
			_49_in_type1049 = new BitSet(data63);
			ulong[] data64 = new ulong[]{2199023255552UL, 131072UL};
			_47_in_type1069 = new BitSet(data64);
			ulong[] data65 = new ulong[]{1099511627776UL, 524288UL};
			_52_in_type1089 = new BitSet(data65);
			ulong[] data66 = new ulong[]{4398046511104UL, 8UL};
			_46_in_type1109 = new BitSet(data66);
			ulong[] data67 = new ulong[]{281474976710656UL, 1048576UL};
			_51_in_type1129 = new BitSet(data67);
		}
	}
	private sealed class event_return : TreeRuleReturnScope<CommonTree>, IAstRuleReturnScope<CommonTree>
	{
		public EventListener eventListener;
		private CommonTree _tree;

		public event_return(TreeParser grammar)
		{
		}

		public CommonTree Tree
		{
			get
			{
				return this._tree;
			}
			set
			{
				this._tree = value;
			}
		}

		object Antlr.Runtime.IAstRuleReturnScope.Tree
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _tree; }
		}
	}
	private sealed class statement_return : TreeRuleReturnScope<CommonTree>, IAstRuleReturnScope<CommonTree>
	{
		public Statement statement;
		private CommonTree _tree;

		public statement_return(TreeParser grammar)
		{
		}

		public CommonTree Tree
		{
			get
			{
				return this._tree;
			}
			set
			{
				this._tree = value;
			}
		}

		object Antlr.Runtime.IAstRuleReturnScope.Tree
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _tree; }
		}
	}
	private sealed class call_return : TreeRuleReturnScope<CommonTree>, IAstRuleReturnScope<CommonTree>
	{
		public Statement statement;
		private CommonTree _tree;

		public call_return(TreeParser grammar)
		{
		}

		public CommonTree Tree
		{
			get
			{
				return this._tree;
			}
			set
			{
				this._tree = value;
			}
		}

		object Antlr.Runtime.IAstRuleReturnScope.Tree
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _tree; }
		}
	}
	private sealed class arguments_return : TreeRuleReturnScope<CommonTree>, IAstRuleReturnScope<CommonTree>
	{
		public List<Pelvedor.Scripting.Expressions.Expression> expressions;
		private CommonTree _tree;

		public arguments_return(TreeParser grammar)
		{
		}

		public CommonTree Tree
		{
			get
			{
				return this._tree;
			}
			set
			{
				this._tree = value;
			}
		}

		object Antlr.Runtime.IAstRuleReturnScope.Tree
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _tree; }
		}
	}
	private sealed class assignment_return : TreeRuleReturnScope<CommonTree>, IAstRuleReturnScope<CommonTree>
	{
		public Statement statement;
		private CommonTree _tree;

		public assignment_return(TreeParser grammar)
		{
		}

		public CommonTree Tree
		{
			get
			{
				return this._tree;
			}
			set
			{
				this._tree = value;
			}
		}

		object Antlr.Runtime.IAstRuleReturnScope.Tree
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _tree; }
		}
	}
	private sealed class writeln_return : TreeRuleReturnScope<CommonTree>, IAstRuleReturnScope<CommonTree>
	{
		public Statement statement;
		private CommonTree _tree;

		public writeln_return(TreeParser grammar)
		{
		}

		public CommonTree Tree
		{
			get
			{
				return this._tree;
			}
			set
			{
				this._tree = value;
			}
		}

		object Antlr.Runtime.IAstRuleReturnScope.Tree
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _tree; }
		}
	}
	private sealed class field_return : TreeRuleReturnScope<CommonTree>, IAstRuleReturnScope<CommonTree>
	{
		public Expression expression;
		private CommonTree _tree;

		public field_return(TreeParser grammar)
		{
		}

		public CommonTree Tree
		{
			get
			{
				return this._tree;
			}
			set
			{
				this._tree = value;
			}
		}

		object Antlr.Runtime.IAstRuleReturnScope.Tree
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _tree; }
		}
	}
	private sealed class expression_return : TreeRuleReturnScope<CommonTree>, IAstRuleReturnScope<CommonTree>
	{
		public Expression expression;
		private CommonTree _tree;

		public expression_return(TreeParser grammar)
		{
		}

		public CommonTree Tree
		{
			get
			{
				return this._tree;
			}
			set
			{
				this._tree = value;
			}
		}

		object Antlr.Runtime.IAstRuleReturnScope.Tree
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _tree; }
		}
	}
	private sealed class type_return : TreeRuleReturnScope<CommonTree>, IAstRuleReturnScope<CommonTree>
	{
		private CommonTree _tree;

		public type_return(TreeParser grammar)
		{
		}

		public CommonTree Tree
		{
			get
			{
				return this._tree;
			}
			set
			{
				this._tree = value;
			}
		}

		object Antlr.Runtime.IAstRuleReturnScope.Tree
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _tree; }
		}
	}
}
}
namespace Pelvedor.DataModel
{
#pragma warning disable 168, 219
#pragma warning disable 164
#pragma warning disable 612
#pragma warning disable IDE1006

	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using Foundation;

	[DebuggerDisplay("{Key} = {Value}")]
	[Preserve (AllMembers = true)]
	internal partial class AMCustomPropertyItem
	{
		private Guid _applicationItemId;
		private string _key;
		private string _value;

		private void SetProperty<T>(ref T field, T value)
		{
			field = value;
		}

		/// <summary>
		/// Gets the unique ApplicationItemId for the AMCustomPropertyItem.
		/// </summary>
		public Guid ApplicationItemId
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _applicationItemId, value); }
		}

		/// <summary>
		/// Gets the key.
		/// </summary>
		public string Key
		{
			get { return _key; }
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _key, value); }
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		public string Value
		{
			get { return _value; }
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _value, value); }
		}
	}

	internal class AMDataFieldComparer : IComparer<object>
	{
		private Func<object, object, int> func;

		/// <summary>
		/// Initializes a new instance of the<see cref="AMDataFieldComparer"/> class.
		/// </summary>
		/// <param name="func">
		/// The comparison to use.
		/// </param>
		public AMDataFieldComparer(Func<object, object, int> func)
		{
			this.func = func;
		}

		public int Compare(object x, object y)
		{
			return func(x, y);
		}
	}

	[DebuggerDisplay("AMDataField[{Id}]{Name}")]
	[Preserve (AllMembers = true)]
	internal partial class AMDataField : AMObject
	{
		internal static List<AMDataField> DefaultLayout;

		private string _displayName;
		private string _description;
		private string _name;
		private bool _isNullable;
		private bool _isPrimary;
		private bool _isVisible;
		private bool _isForeign;
		private int _filterType;
		private int? _order;
		private Guid _dataTableId;
		private Guid _dataTypeId;
		private Guid? _foreignDataTableId;
		private Guid? _foreignDataFieldId;

		private void SetProperty<T>(ref T field, T value)
		{
			field = value;
		}

		/// <summary>
		/// Gets the unique table id this field belongs to.
		/// </summary>
		public Guid DataTableId
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _dataTableId, value); }
		}

		/// <summary>
		/// Gets the data type.
		/// </summary>
		public Guid DataTypeId
		{
			get { return _dataTypeId; }
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _dataTypeId, value); }
		}

		/// <summary>
		/// Gets the foreign data table id.
		/// </summary>
		public Guid? ForeignDataTableId
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _foreignDataTableId, value); }
		}

		/// <summary>
		/// Gets the foreign data field id.
		/// </summary>
		public Guid? ForeignDataFieldId
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _foreignDataFieldId, value); }
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		public string Name
		{
			get { return _name; }
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _name, value); }
		}

		/// <summary>
		/// Gets the display name.
		/// </summary>
		public string DisplayName
		{
			get { return _displayName; }
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _displayName, value); }
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		public string Description
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _description, value); }
		}

		/// <summary>
		/// Gets the flag indiciting whether or not the field is nullable.
		/// </summary>
		public bool IsNullable
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _isNullable, value); }
		}

		/// <summary>
		/// Gets the flag indiciting whether or not the field is the primary key.
		/// </summary>
		public bool IsPrimary
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _isPrimary, value); }
		}

		/// <summary>
		/// Gets the flag indicating weher the field should be visible or not in
		/// templates.
		/// </summary>
		public bool IsVisible
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _isVisible, value); }
		}

		/// <summary>
		/// Gets the flag indicating whether the field is a foreign key or not.
		/// </summary>
		public bool IsForeign
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _isForeign, value); }
		}

		/// <summary>
		/// Gets the filter type.
		/// </summary>
		public int FilterType
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _filterType, value); }
		}

		/// <summary>
		/// The order.
		/// </summary>
		public int? Order
		{
			get { return _order; }
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _order, value); }
		}

		/// <summary>
		/// Gets whether or not to use the display function in the context of a text template.
		/// </summary>
		public virtual bool UseDisplayFunctionInTextTemplate
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return true; }
		}

		public virtual FieldDisplayFuncDelegate DisplayFunction
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get
			{
				return null;
			}
		}
	}
	
	[Preserve (AllMembers = true)]
	internal partial class AMDataTable : AMObject
	{
		private string _name;
		private string _displayName;
		private string _pluralDisplayName;
		private bool _isArray;
		private Guid? _applicationId;
		private Guid? _defaultFieldId1;
		private Guid? _defaultFieldId2;
		private Guid? _defaultFieldId3;

		private void SetProperty<T>(ref T field, T value)
		{
			field = value;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AMDataTable"/> class.
		/// </summary>
		public AMDataTable()
		{
		}

		/// <summary>
		/// Initializes a table of a web service result whose rows are found at the given path.
		/// </summary>
		internal AMDataTable(string dataColumnPath)
		{
			DataColumnPath = dataColumnPath;
		}

		/// <summary>
		/// The path in a web service result under which the rows of this table are found.
		/// </summary>
		internal string DataColumnPath { get; set; }

		/// <summary>
		/// Gets the id of the parent application.
		/// </summary>
		/// <value>
		/// The id of the parent application.
		/// </value>
		public Guid? ApplicationId
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _applicationId, value); }
		}

		/// <summary>
		/// Gets the id of the table field that should be used as the default display field
		/// when viewing details for this type in a data grid.
		/// </summary>
		public Guid? DefaultFieldId1
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _defaultFieldId1, value); }
		}

		/// <summary>
		/// Gets the id of the table field that should be used as the default display field
		/// when viewing details for this type in a data grid.
		/// </summary>
		public Guid? DefaultFieldId2
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _defaultFieldId2, value); }
		}

		/// <summary>
		/// Gets the id of the table field that should be used as the default display field
		/// when viewing details for this type in a data grid.
		/// </summary>
		public Guid? DefaultFieldId3
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _defaultFieldId3, value); }
		}

		/// <summary>
		/// Gets the name of the data table.
		/// </summary>
		/// <value>
		/// The name of the data table.
		/// </value>
		public string Name
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _name, value); }
		}

		/// <summary>
		/// Gets the data table display name.
		/// </summary>
		/// <value>
		/// The display name.
		/// </value>
		public string DisplayName
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _displayName, value); }
		}

		/// <summary>
		/// Gets the plural data table display name.
		/// </summary>
		/// <value>
		/// The plural display name.
		/// </value>
		public string PluralDisplayName
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _pluralDisplayName, value); }
		}

		/// <summary>
		/// Gets a flag indicating whether or not the data table is an
		/// array of one native type.
		/// </summary>
		public bool IsArray
		{
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set
			{ SetProperty(ref _isArray, value); }
		}
	}
}
