/*
 * Declares the managed side of three COM components so .NET code can create and call them. One
 * exposes parameterless getters plus Move methods that return ints, strings and bools; one takes
 * an owner window and a title and returns a string; one takes a file name, builds a window inside
 * a parent rectangle and reports on the result. Each component has a ComImport interface carrying
 * the interface Guid, a same-Guid interface marked with CoClassAttribute so that new on the
 * interface name works, and a creatable ComImport class carrying the class Guid, whose extern
 * methods the runtime forwards to the COM object. The preview component also names an events
 * interface as its source, with a sink class and a managed event interface tied to a provider
 * type. No method here has a managed body, so all behaviour, state and errors come from the
 * registered COM server at run time.
 */
#pragma warning disable 1591

namespace SylaTix {
    
    
    /// <summary>
    /// Sink object for the preview events interface. ClassInterfaceType.None means COM sees only
    /// the interfaces it implements, and FHidden keeps it out of type-library browsers. The events
    /// interface declares no methods, so the sink has no handlers to implement.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _IShell_PreviewFileEvents_SinkHelper : _IShell_PreviewFileEvents {
        
        /// <summary>
        /// Public and mutable so code outside this class can set and read it; the class itself
        /// writes it only in the constructor.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Internal, so only code in this assembly can create a sink. It explicitly zeroes the
        /// cookie, which is the same value an int field already has by default.
        /// </summary>
        internal _IShell_PreviewFileEvents_SinkHelper() {
            this.m_dwCookie = 0;
        }
    }
    
    /// <summary>
    /// ComImport with no InterfaceTypeAttribute, so the runtime treats this as a dual interface.
    /// Early-bound calls go through vtable slots in the order the methods are declared, and
    /// late-bound calls go through IDispatch using the DispId values. Reordering, inserting or
    /// removing a member shifts every later slot and sends calls to the wrong native method. The
    /// Guid must stay the interface identifier the server answers QueryInterface for.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("5643CFDF-B452-4E87-B5FE-39F5AEBCBD0D")]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4288)))]
    public interface IShell_FileTypes {
        
        /// <summary>
        /// DispIds run from 1 to 20 in declaration order, and Shell_FileTypesClass repeats each one
        /// on the member of the same name. Each number must keep naming the same member on the
        /// server, because late-bound callers look members up by it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        int GetCount();
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        int GetCategory();
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        string GetName();
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        string GetDesc();
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        int GetIcon();
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        string GetPerveivedType();
        
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        string GetProtocolName();
        
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        string GetContentType();
        
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        string GetDefaultApp();
        
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        string GetOpenCommand();
        
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        string GetPreviewCLSIDString();
        
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        string GetDetailProps();
        
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        string GetPreviewProps();
        
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        string GetKind();
        
        /// <summary>
        /// The getters above take no arguments, so what they report depends on state held inside
        /// the COM object between calls, not on anything passed from managed code. Without a
        /// MarshalAs on the return, the bool uses the COM interface default, VARIANT_BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        bool MoveFirst();
        
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        bool MoveNext();
        
        /// <summary>
        /// Ext is marshaled In-only: the managed string is converted to a BSTR for the call, and
        /// nothing the server does to it flows back to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        bool MoveToValue([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Ext);
        
        /// <summary>
        /// Unlike the parameterless getters, this takes the kind as a BSTR argument. A string
        /// returned by GetKind, MoveToFirstKind or MoveToNextKind can therefore be passed straight
        /// back in without any conversion.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        string GetPropertyStringForKind(
                        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Kind);
        
        /// <summary>
        /// Unlike MoveFirst and MoveNext, these two return a BSTR rather than a bool, so each step
        /// hands back a string. The marshaller turns the native BSTR into a managed string and
        /// releases the native copy.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        string MoveToFirstKind();
        
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        string MoveToNextKind();
    }
    
    /// <summary>
    /// Dual ComImport interface with a single member, so its one vtable slot and DispId 1 must stay
    /// as declared. It shares its Guid with Shell_FolderBrowse, so both names ask the server for
    /// the same interface.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("4647ABCF-0F8B-4EF6-94EB-704D2708D454")]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4288)))]
    public interface IShell_FolderBrowse {
        
        /// <summary>
        /// HWNDOwner carries a window handle as a 32-bit int, and Title goes in as a BSTR. The
        /// returned BSTR becomes a managed string, and the marshaller frees the native copy.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Browse([System.Runtime.InteropServices.In()] int HWNDOwner, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Title);
    }
    
    /// <summary>
    /// Dual interface whose four members take vtable slots in declaration order. Shell_PreviewFile
    /// and Shell_PreviewFileClass both implement it, so a reference of any of these types reaches
    /// the same native methods.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("BCEB26B4-E3F6-45E7-B3DD-FBC41C433AAC")]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4288)))]
    public interface IShell_PreviewFile {
        
        /// <summary>
        /// Both strings marshal In-only as BSTRs, and the result returns as VARIANT_BOOL, so false
        /// is a value from the server, not an error. Since the signature is not PreserveSig, a
        /// failing HRESULT surfaces as an exception instead.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool StartPreview([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string PreviewID);
        
        /// <summary>
        /// All five arguments are plain ints, so passing them in the wrong order still compiles.
        /// They must follow the parent, left, top, right, bottom order of the declaration. The int
        /// result is the server's return value, not the HRESULT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int CreatePreviewWindow([System.Runtime.InteropServices.In()] int HWndParent, [System.Runtime.InteropServices.In()] int left, [System.Runtime.InteropServices.In()] int top, [System.Runtime.InteropServices.In()] int right, [System.Runtime.InteropServices.In()] int bottom);
        
        /// <summary>
        /// This method and HasPreview take no arguments. Whatever they act on or report is state
        /// the COM object keeps between calls; the result marshals as VARIANT_BOOL, as with
        /// StartPreview.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool CleanUp();
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool HasPreview();
    }
    
    /// <summary>
    /// InterfaceIsIDispatch makes this a pure dispinterface, so calls arrive only through
    /// IDispatch::Invoke keyed by DispId, and declaration order would not matter. It declares no
    /// members, so a sink implementing it has nothing to handle.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("814AC4DE-0012-4AE4-821D-BA13441CCEA0")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4096)))]
    public interface _IShell_PreviewFileEvents {
    }
    
    /// <summary>
    /// ComEventInterfaceAttribute links this managed interface to the source interface and to the
    /// event provider type named beside it. ComVisible(false) keeps it away from COM. With no
    /// members, it offers no events to attach handlers to.
    /// </summary>
    [System.Runtime.InteropServices.ComEventInterfaceAttribute(typeof(_IShell_PreviewFileEvents), typeof(_IShell_PreviewFileEvents_EventProvider))]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(16)))]
    public interface _IShell_PreviewFileEvents_Event {
    }
    
    /// <summary>
    /// Has the same Guid as IShell_FileTypes and no members of its own. CoClassAttribute lets C#
    /// accept new Shell_FileTypes(), which creates a Shell_FileTypesClass and returns it typed as
    /// this interface.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("5643CFDF-B452-4E87-B5FE-39F5AEBCBD0D")]
    [System.Runtime.InteropServices.CoClassAttribute(typeof(Shell_FileTypesClass))]
    [System.Runtime.InteropServices.ComImport()]
    public interface Shell_FileTypes : IShell_FileTypes {
    }
    
    /// <summary>
    /// Follows the same pattern for the folder component. new Shell_FolderBrowse() creates a
    /// Shell_FolderBrowseClass, and casting the object to either interface name performs a
    /// QueryInterface for the shared Guid.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("4647ABCF-0F8B-4EF6-94EB-704D2708D454")]
    [System.Runtime.InteropServices.CoClassAttribute(typeof(Shell_FolderBrowseClass))]
    [System.Runtime.InteropServices.ComImport()]
    public interface Shell_FolderBrowse : IShell_FolderBrowse {
    }
    
    /// <summary>
    /// Also inherits the managed event interface, so a caller holding only this type still sees any
    /// events declared there. new Shell_PreviewFile() creates a Shell_PreviewFileClass.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("BCEB26B4-E3F6-45E7-B3DD-FBC41C433AAC")]
    [System.Runtime.InteropServices.CoClassAttribute(typeof(Shell_PreviewFileClass))]
    [System.Runtime.InteropServices.ComImport()]
    public interface Shell_PreviewFile : IShell_PreviewFile, _IShell_PreviewFileEvents_Event {
    }
    
    /// <summary>
    /// This Guid is the class identifier, unlike the interface Guids above. Constructing the class
    /// makes the runtime create the COM object registered under it, and creation throws a
    /// COMException if nothing is registered. FCanCreate marks it creatable, and
    /// ClassInterfaceType.None stops a class interface from being generated, so calls go through
    /// IShell_FileTypes.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("A1AE399D-FBD9-4A1A-83D9-7065F784496C")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class Shell_FileTypesClass : IShell_FileTypes, Shell_FileTypes {
        
        /// <summary>
        /// Every member is virtual extern with InternalCall and no body, and the runtime routes
        /// each call to the matching method on the wrapped COM object. The DispId and MarshalAs
        /// attributes here repeat those on the interface member of the same name.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern int GetCount();
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern int GetCategory();
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern string GetName();
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern string GetDesc();
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern int GetIcon();
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern string GetPerveivedType();
        
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern string GetProtocolName();
        
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern string GetContentType();
        
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern string GetDefaultApp();
        
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern string GetOpenCommand();
        
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern string GetPreviewCLSIDString();
        
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern string GetDetailProps();
        
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern string GetPreviewProps();
        
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern string GetKind();
        
        /// <summary>
        /// A call through this class and a call through the interface reference reach one COM
        /// object, so state changed by one is visible through the other.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern bool MoveFirst();
        
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern bool MoveNext();
        
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern bool MoveToValue([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Ext);
        
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern string GetPropertyStringForKind([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Kind);
        
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern string MoveToFirstKind();
        
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern string MoveToNextKind();
    }
    
    /// <summary>
    /// Creatable class for the folder component, with its own class Guid. As with
    /// Shell_FileTypesClass, constructing it needs that Guid registered with COM, or a COMException
    /// is thrown.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("066B9AA1-BC3D-437D-9253-9982DFF9F32C")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class Shell_FolderBrowseClass : IShell_FolderBrowse, Shell_FolderBrowse {
        
        /// <summary>
        /// Extern with no managed body. The call goes to the COM object with the same int handle
        /// and BSTR title marshaling as the interface declares.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string Browse([System.Runtime.InteropServices.In()] int HWNDOwner, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Title);
    }
    
    /// <summary>
    /// ComSourceInterfacesAttribute names the source interface as text, in a null-separated list
    /// that ends with a double null. Because it is a string and not a typeof, renaming the
    /// namespace or the events interface leaves it out of step with no compile error. Implementing
    /// _IShell_PreviewFileEvents_Event is what would let callers attach handlers to a created
    /// object.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("5107B0EC-103C-4103-A73C-7593091E37C4")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("SylaTix._IShell_PreviewFileEvents\0\0")]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class Shell_PreviewFileClass : IShell_PreviewFile, Shell_PreviewFile, _IShell_PreviewFileEvents_Event {
        
        /// <summary>
        /// Extern with no body; arguments and results marshal as on IShell_PreviewFile. A failing
        /// HRESULT from the server is raised as an exception rather than returned as false.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool StartPreview([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string PreviewID);
        
        /// <summary>
        /// The five ints pass unchanged in declaration order, and the int result is the value the
        /// server returns for the call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int CreatePreviewWindow([System.Runtime.InteropServices.In()] int HWndParent, [System.Runtime.InteropServices.In()] int left, [System.Runtime.InteropServices.In()] int top, [System.Runtime.InteropServices.In()] int right, [System.Runtime.InteropServices.In()] int bottom);
        
        /// <summary>
        /// Returns the server's VARIANT_BOOL as a managed bool; an error HRESULT throws rather than
        /// yielding false.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool CleanUp();
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool HasPreview();
    }
}
