/// <summary>
/// Two related sets of reflection helpers. TypeMatchBinder is a Binder that accepts a field, method
/// or property only when its declared types equal the requested or runtime types exactly, with no
/// widening, conversion or base-type match; it returns the first such candidate in array order, or
/// null. The TypeSpec family builds type signature nodes from SigNode. Wrapper nodes (generic,
/// by-ref, array, vector) hold an Element and build their Name by appending their own suffix to the
/// element's name. Names and scope therefore compose from the innermost node outward.
/// </summary>
internal sealed class TypeMatchBinder : System.Reflection.Binder
{
	public TypeMatchBinder()
	{
	}

	/// <summary>
	/// isGeneric stays false here, so SelectMethod keeps only non-generic methods, and only those
	/// whose return type equals returnType.
	/// </summary>
	public TypeMatchBinder(System.Type returnType)
	{
		this.returnType = returnType;
	}

	public TypeMatchBinder(System.Type returnType, System.Type[] typeArguments)
	{
		this.returnType = returnType;
		this.typeArguments = typeArguments;
		// A null or empty typeArguments array leaves the binder non-generic, the same as the other
		// constructors.
		this.isGeneric = (typeArguments != null && typeArguments.Length != 0);
	}

	/// <summary>
	/// Matches on the value's runtime type exactly, so a null value, or a value of a type derived
	/// from the field type, matches no field and gives null.
	/// </summary>
	public override System.Reflection.FieldInfo BindToField(System.Reflection.BindingFlags bindingAttr, System.Reflection.FieldInfo[] match, object value, System.Globalization.CultureInfo culture)
	{
		for (int i = 0; i < match.Length; i++)
		{
			System.Reflection.FieldInfo field = match[i];
			bool flag = true;
			if (flag && !field.FieldType.Equals(value?.GetType()))
			{
				flag = false;
			}
			if (flag)
			{
				return field;
			}
		}
		return null;
	}

	/// <summary>
	/// This path neither checks returnType nor constructs generic methods; state stays null and
	/// ReorderArgumentArray does nothing, so args keep the caller's order.
	/// </summary>
	public override System.Reflection.MethodBase BindToMethod(System.Reflection.BindingFlags bindingAttr, System.Reflection.MethodBase[] match, ref object[] args, System.Reflection.ParameterModifier[] modifiers, System.Globalization.CultureInfo culture, string[] names, out object state)
	{
		state = null;
		for (int i = 0; i < match.Length; i++)
		{
			System.Reflection.MethodBase method = match[i];
			bool flag = true;
			if (flag && method.IsGenericMethodDefinition != this.isGeneric)
			{
				flag = false;
			}
			if (flag)
			{
				System.Reflection.ParameterInfo[] parameterInfos = method.GetParameters();
				if (this.ArgumentsMatch(parameterInfos, args))
				{
					return method;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Only InvalidCastException becomes null; for example, converting "abc" to int throws
	/// FormatException from Convert.ChangeType, which reaches the caller.
	/// </summary>
	public override object ChangeType(object value, System.Type type, System.Globalization.CultureInfo culture)
	{
		object result;
		try
		{
			result = System.Convert.ChangeType(value, type);
		}
		catch (System.InvalidCastException)
		{
			result = null;
		}
		return result;
	}

	public override void ReorderArgumentArray(ref object[] args, object state)
	{
	}

	/// <summary>
	/// Candidates are tried in this order: generic-ness must agree, then the generic arity, then
	/// construction with typeArguments, then the return type, then the exact parameter types.
	/// </summary>
	public override System.Reflection.MethodBase SelectMethod(System.Reflection.BindingFlags bindingAttr, System.Reflection.MethodBase[] match, System.Type[] types, System.Reflection.ParameterModifier[] modifiers)
	{
		for (int i = 0; i < match.Length; i++)
		{
			System.Reflection.MethodBase methodBase = match[i];
			if (methodBase.IsGenericMethodDefinition != this.isGeneric)
			{
				continue;
			}
			if (this.isGeneric)
			{
				System.Type[] genericArguments = methodBase.GetGenericArguments();
				if (genericArguments.Length != this.typeArguments.Length)
				{
					continue;
				}
			}
			if (methodBase is System.Reflection.MethodInfo)
			{
				System.Reflection.MethodInfo methodInfo = (System.Reflection.MethodInfo)methodBase;
				if (this.isGeneric)
				{
					try
					{
						// A construction failure, such as a violated constraint, skips the
						// candidate instead of ending the search.
						methodBase = (methodInfo = methodInfo.MakeGenericMethod(this.typeArguments));
					}
					catch (System.Exception)
					{
						continue;
					}
				}
				if (this.returnType != null)
				{
					if (!methodInfo.ReturnType.Equals(this.returnType))
					{
						continue;
					}
				}
			}
			// For a generic candidate these are the constructed method's parameters; for example,
			// T M<T>(T) with typeArguments {int} matches only types {int}.
			System.Reflection.ParameterInfo[] parameterInfos = methodBase.GetParameters();
			if (TypesMatch(parameterInfos, types))
			{
				return methodBase;
			}
		}
		return null;
	}

	/// <summary>
	/// The property type must equal returnType exactly, and its index parameters must equal indexes
	/// one for one.
	/// </summary>
	public override System.Reflection.PropertyInfo SelectProperty(System.Reflection.BindingFlags bindingAttr, System.Reflection.PropertyInfo[] match, System.Type returnType, System.Type[] indexes, System.Reflection.ParameterModifier[] modifiers)
	{
		for (int i = 0; i < match.Length; i++)
		{
			System.Reflection.PropertyInfo propertyInfo = match[i];
			bool flag = true;
			if (flag && !propertyInfo.PropertyType.Equals(returnType))
			{
				flag = false;
			}
			if (flag && TypesMatch(propertyInfo.GetIndexParameters(), indexes))
			{
				return propertyInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// A null argument never matches, even for a reference-type parameter, because it has no
	/// runtime type to compare.
	/// </summary>
	private bool ArgumentsMatch(System.Reflection.ParameterInfo[] parameters, object[] args)
	{
		if (parameters.Length != args.Length)
		{
			return false;
		}
		for (int i = 0; i < parameters.Length; i++)
		{
			bool mismatch = !parameters[i].ParameterType.Equals(args[i]?.GetType());
			if (mismatch)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Compares declared parameter types by equality only; the counts must agree first.
	/// </summary>
	private static bool TypesMatch(System.Reflection.ParameterInfo[] parameters, System.Type[] types)
	{
		if (parameters.Length != types.Length)
		{
			return false;
		}
		for (int i = 0; i < parameters.Length; i++)
		{
			bool mismatch = !parameters[i].ParameterType.Equals(types[i]);
			if (mismatch)
			{
				return false;
			}
		}
		return true;
	}

	private System.Type returnType;

	private System.Type[] typeArguments;

	private bool isGeneric;
}

/// <summary>
/// Name is the element's name plus a suffix that depends on the rank.
/// </summary>
internal sealed class ArraySpec : ElementTypeSpec
{
	public int Rank
	{
		get { return this.rank; }
	}

	public override int Kind
	{
		get
		{
			return 4;
		}
	}

	public override bool IsArray
	{
		get
		{
			return true;
		}
	}

	public ArraySpec(TypeSpec element, int rank) : base(element)
	{
		this.rank = rank;
	}

	public override string Name
	{
		get
		{
			return base.Name + this.GetSuffix();
		}
	}

	/// <summary>
	/// Cached on the first read. For rank 3 the suffix is the opening piece, two separators and the
	/// closing piece; for rank 1 or 0 it has no separator.
	/// </summary>
	private string GetSuffix()
	{
		bool flag = this.suffix == null;
		if (flag)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append(StringDecryptor.Decrypt("", 58599));
			for (int i = 0; i < this.rank; i++)
			{
				bool flag2 = i < this.rank - 1;
				if (flag2)
				{
					stringBuilder.Append(StringDecryptor.Decrypt("", 62368));
				}
			}
			stringBuilder.Append(StringDecryptor.Decrypt("", 60603));
			this.suffix = stringBuilder.ToString();
		}
		return this.suffix;
	}

	private int rank;

	private string suffix;
}

/// <summary>
/// The only node kind given a name when built; Payload and Ordinal are stored but not read in this
/// code.
/// </summary>
internal sealed class NamedTypeSpec : TypeSpec
{
	public object Payload
	{
		get { return this.payload; }
		set { this.payload = value; }
	}

	public int Ordinal
	{
		get { return this.ordinal; }
		set { this.ordinal = value; }
	}

	public override int Kind
	{
		get
		{
			return 1;
		}
	}

	public override bool IsNamed
	{
		get
		{
			return true;
		}
	}

	public NamedTypeSpec(string s) : base(s)
	{
	}

	private object payload;

	private int ordinal;
}

/// <summary>
/// Name is the element's name followed by the joined argument text.
/// </summary>
internal sealed class GenericSpec : ElementTypeSpec
{
	public override int Kind
	{
		get
		{
			return 2;
		}
	}

	public override bool IsGeneric
	{
		get
		{
			return true;
		}
	}

	public bool HasArgs
	{
		get
		{
			return this.Args != null && this.Args.Length != 0;
		}
	}

	public GenericSpec(TypeSpec element) : base(element)
	{
	}

	public override string Name
	{
		get
		{
			return base.Name + this.GetArgsText();
		}
	}

	/// <summary>
	/// The text is cached, so assigning Args after the first read of Name leaves Name unchanged;
	/// with no args the text is empty.
	/// </summary>
	private string GetArgsText()
	{
		bool flag = this.argsText == null;
		if (flag)
		{
			this.argsText = ((!this.HasArgs) ? "" : this.JoinArgs(this.Args));
		}
		return this.argsText;
	}

	private string argsText;

	public TypeSpec[] Args;
}

/// <summary>
/// Appends one fixed suffix; unlike ArraySpec it carries no rank.
/// </summary>
internal sealed class VectorSpec : ElementTypeSpec
{
	public override int Kind
	{
		get
		{
			return 5;
		}
	}

	public override bool IsVector
	{
		get
		{
			return true;
		}
	}

	public VectorSpec(TypeSpec element) : base(element)
	{
	}

	public override string Name
	{
		get
		{
			return base.Name + StringDecryptor.Decrypt("", 63730);
		}
	}
}

/// <summary>
/// Appends one fixed suffix to the element's name.
/// </summary>
internal sealed class ByRefSpec : ElementTypeSpec
{
	public ByRefSpec(TypeSpec element) : base(element)
	{
	}

	public override int Kind
	{
		get
		{
			return 3;
		}
	}

	public override bool IsByRef
	{
		get
		{
			return true;
		}
	}

	public override string Name
	{
		get
		{
			return base.Name + StringDecryptor.Decrypt("", 62558);
		}
	}
}

/// <summary>
/// Name and Scope pass through to Element. For example, a ByRefSpec over an ArraySpec of rank 2
/// over a named "X" reads as "X", then the array suffix, then the by-ref suffix. Setting Scope
/// writes to the innermost element.
/// </summary>
internal abstract class ElementTypeSpec : TypeSpec
{
	public TypeSpec Element
	{
		get { return this.element; }
		set { this.element = value; }
	}

	public override string Name
	{
		get
		{
			return (this.Element != null) ? this.Element.Name : null;
		}
	}

	public override bool IsWrapper
	{
		get
		{
			return true;
		}
	}

	public override string FullName
	{
		get
		{
			// Unlike TypeSpec.FullName this is not cached, so it follows later changes to Scope.
			return (this.Scope != null) ? (this.Name + StringDecryptor.Decrypt("", 63509) + this.Scope.Text) : this.Name;
		}
	}

	public override AssemblyRefName Scope
	{
		get
		{
			return (this.Element != null) ? this.Element.Scope : null;
		}
		set
		{
			this.Element.Scope = value;
		}
	}

	internal ElementTypeSpec(TypeSpec element)
	{
		this.Element = element;
	}

	private TypeSpec element;
}

/// <summary>
/// The parameterless SigNode constructor leaves Name as "", and Index2 is stored apart from the
/// Flags-derived Index.
/// </summary>
internal sealed class GenericParamSpec : TypeSpec
{
	public int Index2
	{
		get { return this.index; }
		set { this.index = value; }
	}

	public GenericParamSpec(int index)
	{
		this.Index2 = index;
	}

	public override bool IsGenericParam
	{
		get
		{
			return true;
		}
	}

	private int index;
}

/// <summary>
/// The base kind is 0 and every Is flag is false; each subclass overrides one kind and one flag:
/// named 1, generic 2, by-ref 3, array 4, vector 5.
/// </summary>
internal class TypeSpec : SigNode
{
	public virtual int Kind
	{
		get
		{
			return 0;
		}
	}

	public bool HasGenericArgs
	{
		get
		{
			return this.GenericArgs != null && this.GenericArgs.Length != 0;
		}
	}

	public virtual bool IsWrapper
	{
		get
		{
			return false;
		}
	}

	public virtual bool IsArray
	{
		get
		{
			return false;
		}
	}

	public virtual bool IsGeneric
	{
		get
		{
			return false;
		}
	}

	public virtual bool IsVector
	{
		get
		{
			return false;
		}
	}

	public virtual bool IsNamed
	{
		get
		{
			return false;
		}
	}

	public virtual bool IsByRef
	{
		get
		{
			return false;
		}
	}

	public virtual bool IsGenericParam
	{
		get
		{
			return false;
		}
	}

	public virtual AssemblyRefName Scope
	{
		get
		{
			return this.scope;
		}
		set
		{
			this.scope = value;
		}
	}

	public override string Name
	{
		get
		{
			return base.Name;
		}
	}

	/// <summary>
	/// Cached on the first read, so setting Scope afterwards does not change the result.
	/// </summary>
	public virtual string FullName
	{
		get
		{
			bool flag = this.fullName == null;
			if (flag)
			{
				bool flag2 = this.Scope == null;
				if (flag2)
				{
					this.fullName = base.Name;
				}
				else
				{
					this.fullName = base.Name + StringDecryptor.Decrypt("", 58995) + this.Scope.Text;
				}
			}
			return this.fullName;
		}
	}

	public TypeSpec()
	{
	}

	public TypeSpec(string s) : base(s)
	{
	}

	/// <summary>
	/// The whole list is wrapped in opening and closing pieces, each argument's FullName is wrapped
	/// in the same pair, and a separator goes between arguments; a null argument leaves an empty
	/// pair.
	/// </summary>
	protected string JoinArgs(TypeSpec[] args)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append(StringDecryptor.Decrypt("", 57466));
		int i = 0;
		while (i < args.Length)
		{
			TypeSpec arg = args[i];
			if (i > 0)
			{
				sb.Append(StringDecryptor.Decrypt("", 63256));
			}
			sb.Append(StringDecryptor.Decrypt("", 57466));
			if (arg != null)
			{
				sb.Append(arg.FullName);
			}
			sb.Append(StringDecryptor.Decrypt("", 63198));
			i++;
		}
		sb.Append(StringDecryptor.Decrypt("", 63198));
		return sb.ToString();
	}

	private AssemblyRefName scope;

	private string fullName;

	public TypeSpec[] GenericArgs;
}

/// <summary>
/// Its Text is fixed when built and is appended by FullName after a separator.
/// </summary>
internal sealed class AssemblyRefName
{
	public string Text
	{
		get { return this.text; }
	}

	public AssemblyRefName(string s)
	{
		this.text = s;
	}

	private string text;
}

internal sealed class ParseState
{
	public ParseState()
	{
	}

	public int Start;

	public int End;

	public int Depth;

	public int Count;

	public int Mark;

	public TypeSpec Owner;

	public int Tag;
}

/// <summary>
/// Bit 0 of flags holds HasThis and bit 1 holds ExplicitThis; any other bits are kept as they are.
/// </summary>
internal class MethodSpec : SigNode
{
	public bool HasThis
	{
		get
		{
			return (this.flags & 1) == 1;
		}
		set
		{
			bool flag = value;
			if (flag)
			{
				this.flags |= 1;
			}
			else
			{
				// -2 is every bit except bit 0, so only HasThis is cleared; for example, flags 3
				// becomes 2.
				this.flags &= -2;
			}
		}
	}

	public bool ExplicitThis
	{
		get
		{
			return (this.flags & 2) == 2;
		}
		set
		{
			bool flag = value;
			if (flag)
			{
				this.flags |= 2;
			}
			else
			{
				this.flags &= -3;
			}
		}
	}

	public MethodSpec(string s) : base(s)
	{
	}

	public int flags;

	public TypeSpec[] Parameters;

	public TypeSpec[] ExtraArgs;

	public TypeSpec ReturnType;
}

/// <summary>
/// Flags packs two values: Prefix is the top 8 bits and Index is the low 24. For example,
/// 0x05000010 gives Prefix 5 and Index 16. The shift is signed, so a set top bit yields a negative
/// Prefix.
/// </summary>
internal class SigNode
{
	public int Flags
	{
		get { return this.flagsValue; }
		set { this.flagsValue = value; }
	}

	public int Prefix
	{
		get
		{
			return this.Flags >> 24;
		}
	}

	public int Index
	{
		get
		{
			return this.Flags & 16777215;
		}
	}

	public virtual string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	public SigNode()
	{
		this.name = "";
	}

	public SigNode(string s)
	{
		this.name = s;
	}

	private string name;

	public TypeSpec Parent;

	private int flagsValue;
}

/// <summary>
/// Plain holder whose defaults are null, false and 0; HasMarker is true for any nonzero Marker.
/// </summary>
internal sealed class FieldSigInfo
{
	public bool HasMarker
	{
		get
		{
			return this.Marker != 0;
		}
	}

	public string Label
	{
		get { return this.label; }
		set { this.label = value; }
	}

	public byte[] Data
	{
		get { return this.data; }
		set { this.data = value; }
	}

	public bool Flagged
	{
		get { return this.flagged; }
		set { this.flagged = value; }
	}

	public string Note
	{
		get { return this.note; }
		set { this.note = value; }
	}

	public byte Marker
	{
		get { return this.marker; }
		set { this.marker = value; }
	}

	public FieldSigInfo()
	{
	}

	private string label = null;

	private byte[] data = null;

	private bool flagged = false;

	private string note = null;

	private byte marker = 0;
}
