/*
 * Turns TypeSpec descriptions into runtime Type objects. The static constructor hooks
 * AssemblyResolve and caches the manifest module's handle before any resolution runs. ResolveType
 * dispatches on the spec's shape and recurses through element and argument specs. Leaves are
 * resolved by metadata token or by name, and generic parameters come from the MethodEntry's
 * method.
 */
using System;
using System.Reflection;

internal sealed class TypeResolver
{
    private static Module manifestModule;
    private static ModuleHandle moduleHandle;
    static TypeResolver()
    {
        AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        manifestModule = typeof(TypeResolver).Assembly.ManifestModule;
        moduleHandle = manifestModule.ModuleHandle;
    }
    internal static Type ResolveType(TypeSpec a, MethodEntry b = null)
    {
        try
        {
            Type t = default;
            if (a.Kind == 0)
            {
                if (((SigNode)a).Flags == default)
                    t = ResolveTypeByName(a);
                else
                {
                    RuntimeTypeHandle typeHandle;
                    // A nonzero Flags value is used as a metadata token in this assembly's
                    // manifest module; zero falls back to lookup by name.
                    typeHandle = moduleHandle.ResolveTypeHandle(((SigNode)a).Flags);
                    t = Type.GetTypeFromHandle(typeHandle);
                }
            }
            else if (a.IsGeneric)
            {
                var b3 = (GenericSpec)a;
                // Element names the generic definition and Args its arguments, all resolved with
                // the same method context b.
                t = ResolveType(((ElementTypeSpec)b3).Element, b).MakeGenericType(ResolveTypeArray(b3.Args, b));
            }
            else if (a.IsNamed)
            {
                // Generic parameters can only be read from a method context, so a missing entry or
                // method throws with the spec's full name.
                if (b == null || b.Method == null)
                    throw new InvalidOperationException(string.Format(StringDecryptor.Decrypt(@"蝰⬳搳ⴶ詴ᘸ詺ᠺ྿ᴹ暿㈹榵嘷䩹㔺柼尾뛀쩂ᛄᣆ᥈ᝊᣌ堎愐䋒䳔䓖ࣘӚ゜㗞㞠бⳤᗦ㚨཮⵰㷲⳴泶ူㇸᗺር⛼琾皀샂ℎᧆ㲈쯊ί⯎㰐㎒ർ೤梆䖨个䆬䫮ጰܲ欴㮶঺泼㞾倀띂䯄饆璈ᗊᴌ䎎䊐漒䆔扖㒘熚ಜ⶞※篠硢㎤⨦䪨쒪泬葮찰箲按㘴氶㒸㶺删㶼㯾翀鯂䧄窆㑈㫊뽌⏎楐檒鍔彖架刘咚铜帞㚠㧢ㅤⷦ㋨慪⁬㏮埰瓲䱴㗶嗸׺昼⻾▀Ācă儅⧈つૌ㩎Ⳑⓒⷔ㹖⛘㳚㛜⧞␠䋢⩤❦㧨㫪⏬瓮剰Ӳⰴ᯶ᓸ㹺橼埾쥀㾂⇄", 61940), a.FullName));

                NamedTypeSpec netAssemblyTypeReferenceData;
                netAssemblyTypeReferenceData = (NamedTypeSpec)a;
                // A TypeSpec payload picks from the declaring type's generic arguments, a
                // MethodSpec payload from the method's own; an Ordinal past the end throws
                // IndexOutOfRangeException.
                if (netAssemblyTypeReferenceData.Payload is TypeSpec)
                {
                    var typeArgs = b.Method.DeclaringType.GetGenericArguments();
                    t = typeArgs[netAssemblyTypeReferenceData.Ordinal];
                }
                else if (netAssemblyTypeReferenceData.Payload is MethodSpec)
                {
                    var b2 = b.Method.GetGenericArguments();
                    t = b2[netAssemblyTypeReferenceData.Ordinal];
                }
            }
            else if (a.IsArray)
            {
                var ad = (ArraySpec)a;
                t = ResolveType(((ElementTypeSpec)ad).Element, b);
                // MakeArrayType() gives a zero-based vector such as int[], while MakeArrayType(1)
                // would give int[*], so rank 1 uses the overload without a rank.
                bool flag = ad.Rank > 1;
                if (flag)
                {
                    t = t.MakeArrayType(ad.Rank);
                }
                else
                {
                    t = t.MakeArrayType();
                }
            }
            else if (a.IsVector)
            {
                var vectorSpec = (VectorSpec)a;
                t = ResolveType(vectorSpec.Element, b).MakeByRefType();
            }
            else if (a.IsByRef)
            {
                var a8 = (ByRefSpec)a;
                t = ResolveType(a8.Element, b).MakePointerType();
            }
            // A spec matching no branch, or a named payload of another type, yields null.
            return t;
        }
        finally
        {
        }
    }
    internal static System.Type ResolveTypeByName(TypeSpec a)
    {
        // FullName is tried first, then Name; if both fail, only a Name equal to the encoded
        // literal returns null instead of throwing.
        object c = Type.GetType(a.FullName);
        bool flag = c == null;
        if (flag)
        {
            c = Type.GetType(a.Name);
            bool a3 = c == null;
            if (a3)
            {
                bool flag2 = a.Name != StringDecryptor.Decrypt(@"伯偲僀", 63716);
                if (flag2)
                {
                    throw new InvalidOperationException(string.Format(StringDecryptor.Decrypt(@"冲傶賀堺僸ᄺሼ㐾嬀歃⠅ᰇ濉⸋뤍ꀏ鰑썓熕ࠗ消皛☝ꠟꨡ珣骥™빯鰱ルヷぼ桽儿㈁㄃片᠅⌇㴉آӫ㸍⠏帑暓㸕㜗甙␛赝ओ䢟曡⨣」ᜧ早⬫殭҃氯㨱ਲ਼证䴵ᨷ䩹䔻䴽璿孁散牄每⁆ለ碊⁌୎⍐ⱒ᱔畖帘सꁚ㭜㽞濠Ĥ潦齨空끬潮疰㉲鱴牶膸ྺ㑼ⱾЀ瑂ࣄ Āㄆ䡈ᚊ䵌㙎汐Ʉ筒㽖檘筚敜傞毠₢氤缦ﵨ幪樬콮脰漲뙴慶п鹺鹼社洀ȂեW獇서⁊朌摎提⡒抔Ѧ྘ύߜ٠ħ㍨鴪ኬˮ皰溲锴俶绸Ⅼ蹾大擀岂廄导ṇ", 59117), a.FullName));
                }
            }
        }

        return (Type)c;
    }
    internal static Type[] ResolveTypeArray(TypeSpec[] a, MethodEntry b = null)
    {
        var b4 = new Type[a.Length];
        for (int ac = 0; ac < a.Length; ac++)
        {
            b4[ac] = ResolveType(a[ac], b);
        }
        return b4;
    }
    private static Assembly OnAssemblyResolve(object a, ResolveEventArgs b)
    {
        var a2 = typeof(AssemblyAnchor).Assembly;
        // The request must equal the anchor assembly's full display name exactly; otherwise null
        // leaves the load unresolved by this handler.
        var flag = b.Name == a2.FullName;
        bool flag2 = flag;
        if (flag2)
        {
            return a2;
        }
        return null;
    }
}
