namespace TAPIEXLib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Reflection;

    /// <summary>
    /// Collection of calls exposed through a dual COM interface. The value 4160 is TypeLibTypeFlags
    /// Dual plus Dispatchable, so callers can bind either through the vtable or through IDispatch.
    /// Because the interface is ComImport, its vtable slots follow declaration order, so members
    /// must not be reordered, inserted or removed.
    /// </summary>
    [DefaultMember("Item"), ComImport(), Guid("482CDDC4-A3D2-431B-A1CA-9EA95C863FF5"), TypeLibType(((System.Int16)(4160)))]
    public interface IConfRelatedCalls : System.Collections.IEnumerable
    {
        /// <summary>
        /// DispId 0 is the dispatch default value, so late-bound clients can write coll(i) instead
        /// of coll.Item(i). The index travels as a VARIANT, which is why it is typed object, and
        /// the returned call arrives as an interface pointer.
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITAPICall Item([In, MarshalAs(UnmanagedType.Struct)] object Index);

        /// <summary>
        /// Count uses DispId 2 in every collection interface here, which leaves DispId 1 free for
        /// extra members such as Refresh.
        /// </summary>
        [DispId(2)]
        int Count { [DispId(2)] get; }

        /// <summary>
        /// DispId -4 is DISPID_NEWENUM. The custom marshaler wraps the returned IEnumVARIANT as an
        /// IEnumerator, so foreach works over the collection. The restricted flag keeps this member
        /// out of normal type-library browsing. The new modifier gives the interface its own slot
        /// instead of reusing IEnumerable's.
        /// </summary>
        [TypeLibFunc(((System.Int16)(1)))]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Read-only view of one calling card. Every string getter is marshaled as a BSTR, so the
    /// runtime copies and frees the native string on each read.
    /// </summary>
    [ComImport, Guid("3A89AF6E-F1A0-489C-858F-DC8FD54011DB"), TypeLibType(((System.Int16)(4160)))]
    public interface ICallingCard
    {
        /// <summary>
        /// Name and CardName are separate dispatch members with their own DispIds, and nothing in
        /// this declaration links them.
        /// </summary>
        [DispId(1)]
        string Name
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(2)]
        int PermanentCardID { [DispId(2)] get; }

        [DispId(3)]
        int NumberOfDigits { [DispId(3)] get; }

        [DispId(4)]
        int Options { [DispId(4)] get; }

        [DispId(5)]
        string CardName { [DispId(5)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(6)]
        string SameAreaDialingRule { [DispId(6)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(7)]
        string LongDistanceDialingRule { [DispId(7)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(8)]
        string InternationalDialingRule { [DispId(8)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    /// <summary>
    /// Same Item, Count and enumerator layout as IConfRelatedCalls, but yields ICallingCard
    /// objects.
    /// </summary>
    [DefaultMember("Item"), ComImport(), Guid("73937C7F-2F1C-4470-9D43-E8E231A4CF7D"), TypeLibType(((System.Int16)(4160)))]
    public interface IEnumCallingCard : System.Collections.IEnumerable
    {
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ICallingCard Item([In, MarshalAs(UnmanagedType.Struct)] object Index);

        [DispId(2)]
        int Count { [DispId(2)] get; }

        [TypeLibFunc(((System.Int16)(1))), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Location collection with the shared collection layout. It adds Refresh after the enumerator.
    /// </summary>
    [DefaultMember("Item"), ComImport(), Guid("64B6BA6E-2F75-4E96-8BDD-49CFBC8CFEC3"), TypeLibType(((System.Int16)(4160)))]
    public interface IEnumLocation : System.Collections.IEnumerable
    {
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ILocationInfo Item([In, MarshalAs(UnmanagedType.Struct)] object Index);

        [DispId(2)]
        int Count { [DispId(2)] get; }

        [TypeLibFunc(((System.Int16)(1))), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Refresh has DispId 1 but is declared last, after DispId -4. The vtable order comes from
        /// declaration order, not from DispId, so it must stay last.
        /// </summary>
        [DispId(1)]
        void Refresh();
    }

    /// <summary>
    /// Snapshot of device status. The three object properties are returned as VARIANTs, so callers
    /// must check the runtime type before casting.
    /// </summary>
    [ComImport, Guid("6ECD465F-DD96-4DBE-A844-E71237881C20"), TypeLibType(((System.Int16)(4160)))]
    public interface IDevStatus
    {
        [DispId(1)]
        object DevSpecific
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        [DispId(2)]
        object AppInfo
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        [DispId(3)]
        object TerminalModes
        {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        [DispId(4)]
        int RingMode { [DispId(4)] get; }

        [DispId(5)]
        int NumOpens { [DispId(5)] get; }

        /// <summary>
        /// ComAliasName keeps the type-library typedef name for tools. The value itself is
        /// marshaled as the LINEMEDIAMODE enum.
        /// </summary>
        [DispId(6), ComAliasName("TAPIEXLib.LINEMEDIAMODE")]
        LINEMEDIAMODE OpenMediaModes { [DispId(6)] [return: ComAliasName("TAPIEXLib.LINEMEDIAMODE")] get; }

        [DispId(7)]
        int NumActiveCalls { [DispId(7)] get; }

        [DispId(8)]
        int NumOnHoldCalls { [DispId(8)] get; }

        [DispId(9)]
        int NumOnHoldPendCalls { [DispId(9)] get; }

        [DispId(10), ComAliasName("TAPIEXLib.LINEFEATURE")]
        LINEFEATURE LineFeatures { [DispId(10)] [return: ComAliasName("TAPIEXLib.LINEFEATURE")] get; }

        [DispId(11)]
        int NumCallCompletions { [DispId(11)] get; }

        [DispId(12)]
        int SignalLevel { [DispId(12)] get; }

        [DispId(13)]
        int BatteryLevel { [DispId(13)] get; }

        [DispId(14)]
        int RoamMode { [DispId(14)] get; }

        [DispId(15), ComAliasName("TAPIEXLib.LINEMEDIAMODE")]
        LINEMEDIAMODE AvailableMediaModes { [DispId(15)] [return: ComAliasName("TAPIEXLib.LINEMEDIAMODE")] get; }

        [DispId(16), ComAliasName("TAPIEXLib.LINEDEVSTATUSFLAGS")]
        LINEDEVSTATUSFLAGS DevStatusFlags { [DispId(16)] [return: ComAliasName("TAPIEXLib.LINEDEVSTATUSFLAGS")] get; }
    }

    /// <summary>
    /// Address state counters plus access to forwarding entries. ForwardNumEntries reports how many
    /// entries exist, but this declaration does not state which index range ForwardGetEntry
    /// accepts.
    /// </summary>
    [ComImport(), Guid("CB479DC4-6474-4820-BC04-990D2A239BDA"), TypeLibType(((System.Int16)(4160)))]
    public interface IAddressState
    {
        [DispId(2)]
        int NumInUse { [DispId(2)] get; }

        [DispId(3)]
        int NumActiveCalls { [DispId(3)] get; }

        [DispId(4)]
        int NumOnHoldCalls { [DispId(4)] get; }

        [DispId(5)]
        int NumRingsNoAnswer { [DispId(5)] get; }

        [DispId(6), ComAliasName("TAPIEXLib.LINEADDRFEATURE")]
        LINEADDRFEATURE AddressFeatures { [DispId(6)] [return: ComAliasName("TAPIEXLib.LINEADDRFEATURE")] get; }

        [DispId(7)]
        int ForwardNumEntries { [DispId(7)] get; }

        [DispId(8)]
        object DevSpecific { [DispId(8)] [return: MarshalAs(UnmanagedType.Struct)] get; }

        [DispId(9)]
        object TerminalModes { [DispId(9)] [return: MarshalAs(UnmanagedType.Struct)] get; }

        [DispId(10)]
        int NumOnHoldPendCalls { [DispId(10)] get; }

        /// <summary>
        /// Declared last despite having DispId 1, for the same vtable-order reason as
        /// IEnumLocation.Refresh. The index here is a plain int, unlike the VARIANT indexes of the
        /// collection interfaces.
        /// </summary>
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ForwardEntry ForwardGetEntry(int Index);
    }

    /// <summary>
    /// Address collection following the shared Item, Count and enumerator pattern.
    /// </summary>
    [DefaultMember("Item"), ComImport(), Guid("FC0E1803-4DFC-4B21-A6B4-2628307A55C8"), TypeLibType(((System.Int16)(4160)))]
    public interface IEnumTAPIAddress : System.Collections.IEnumerable
    {
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITAPIAddress Item([In, MarshalAs(UnmanagedType.Struct)] object Index);

        [DispId(2)]
        int Count { [DispId(2)] get; }

        [TypeLibFunc(((System.Int16)(1))), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Collection of text-to-speech engine mode descriptions.
    /// </summary>
    [DefaultMember("Item"), ComImport(), Guid("EADF9870-FD1A-4B1A-BE15-293EE09A5A5E"), TypeLibType(((System.Int16)(4160)))]
    public interface IEnumTTSEngineModeInfo : System.Collections.IEnumerable
    {
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITTSEngineModeInfo Item([In, MarshalAs(UnmanagedType.Struct)] object Index);

        [DispId(2)]
        int Count { [DispId(2)] get; }

        [TypeLibFunc(((System.Int16)(1))), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Takes the text as a BSTR and returns a bool. The method is declared after the
        /// enumerator, so it occupies the last vtable slot.
        /// </summary>
        [DispId(3)]
        bool SpeakTest([MarshalAs(UnmanagedType.BStr)] string Text);
    }

    /// <summary>
    /// Result of translating an address. It holds dialable and displayable strings, the current and
    /// destination country codes, and an int TranslationResults whose bits are not described by
    /// this declaration.
    /// </summary>
    [ComImport(), Guid("0461C741-D0D9-4F22-8ED6-D2A38B4D748B"), TypeLibType(((System.Int16)(4160)))]
    public interface IAddressTranslationInfo
    {
        [DispId(1)]
        string DialableString { [DispId(1)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(2)]
        string DisplayableString { [DispId(2)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(3)]
        int CurrentCountryCode { [DispId(3)] get; }

        [DispId(4)]
        int DestinationCountryCode { [DispId(4)] get; }

        [DispId(5)]
        int TranslationResults { [DispId(5)] get; }
    }

    /// <summary>
    /// Forwarding list that can also be modified, unlike the other collections, which are
    /// read-only.
    /// </summary>
    [ComImport(), Guid("E40EC891-38AF-4708-A9FD-B5A3323BA9FE"), TypeLibType(((System.Int16)(4160))), DefaultMember("Item")]
    public interface IForwardList : System.Collections.IEnumerable
    {
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ForwardEntry Item([In, MarshalAs(UnmanagedType.Struct)] object Index);

        [DispId(2)]
        int Count { [DispId(2)] get; }

        [TypeLibFunc(((System.Int16)(1))), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// The entry is passed as a COM interface pointer, so it must be a COM-visible ForwardEntry
        /// object.
        /// </summary>
        [DispId(3)]
        void AddEntry([MarshalAs(UnmanagedType.Interface)] ForwardEntry entry);

        /// <summary>
        /// Declared after AddEntry, so its vtable slot depends on that order being kept.
        /// </summary>
        [DispId(4)]
        void Clear();
    }

    /// <summary>
    /// Values are explicit and contiguous from 0 to 5. They cross the COM boundary as plain
    /// integers, so renumbering them would change what the native side receives.
    /// </summary>
    public enum BAUDOT_RATE
    {
        BR_45_45_Baud = 0,
        BR_50_Baud = 1,
        BR_56_92_Baud = 2,
        BR_74_20_Baud = 3,
        BR_100_Baud = 4,
        BR_110_Baud = 5
    }

    /// <summary>
    /// Window choices are numbered 0 to 5. NO_WINDOW is a separate value from WINDOW_RECTANGLE.
    /// </summary>
    public enum FFT_WINDOW_TYPE
    {
        WINDOW_RECTANGLE = 0,
        WINDOW_HAMMING = 1,
        WINDOW_BLACKMAN = 2,
        WINDOW_TRIANGLE = 3,
        WINDOW_HANNING = 4,
        NO_WINDOW = 5
    }

    /// <summary>
    /// Selects one of nine call-information buffers, numbered 0 to 8. Each value is fixed because
    /// it is passed as an integer to native code.
    /// </summary>
    public enum CALLINFO_BUFFER
    {
        CIB_USERUSERINFO = 0,
        CIB_DEVSPECIFICBUFFER = 1,
        CIB_CALLDATABUFFER = 2,
        CIB_CHARGINGINFOBUFFER = 3,
        CIB_HIGHLEVELCOMPATIBILITYBUFFER = 4,
        CIB_LOWLEVELCOMPATIBILITYBUFFER = 5,
        CIB_DISPLAY = 6,
        CIB_SENDINGFLOWSPEC = 7,
        CIB_RECEIVINGFLOWSPEC = 8
    }

    /// <summary>
    /// Edition values run from 0 for EVAL_ENTERPRISE to 3 for EVAL_LITE, and the integers must stay
    /// fixed for the same reason.
    /// </summary>
    public enum EVALUATE_EDITION
    {
        EVAL_ENTERPRISE = 0,
        EVAL_PROFESSIONAL = 1,
        EVAL_STANDARD = 2,
        EVAL_LITE = 3
    }
}
