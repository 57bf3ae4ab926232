/*
 * Declares the page callback and the document data types; internal sequential-layout structs
 * mirror the marshaled memory layout, while public classes hold managed copies, as FormData does
 * by reading a FormData_i's UTF-8 pointers into strings. OcgData and OcgUsage are public in their
 * marshaled layout directly.
 */
using System;
using System.Runtime.InteropServices;

namespace TalvoDor.PdfImagerLP
{
    /// <summary>1ページの処理終了後に呼ばれるコールバック</summary>
    public delegate void PagePictCreatedCB(int index, int pageNumber, int error);

    /// <summary>
    /// Field order and types fix the marshaled layout, so reordering or resizing a field shifts
    /// every field after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct FontList_i
    {
        internal int embedFlg;
        internal int type;
        internal long u8Name;
    }

    /// <summary>文書で使われているフォント</summary>
    public class FontList
    {
        /// <summary>埋め込まれていれば1</summary>
        public int EmbedFlg { get; }
        /// <summary>1 : Type1, 2 : TrueType, 3 : Type0, 4 : Type3, 0 : その他</summary>
        public int Type { get; }
        /// <summary>フォント名</summary>
        public string Name { get; }

        public FontList(int embedFlg, int type, string name)
        {
            EmbedFlg = embedFlg;
            Type = type;
            Name = name;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct FormData_i
    {
        internal int result;
        internal IntPtr name;
        internal IntPtr value;
    }

    /// <summary>フォームのフィールド</summary>
    public class FormData
    {
        /// <summary>0 : フィールドあり、MLP_NO_DATA : フィールドなし</summary>
        public int Result { get; }
        public string Name { get; }
        public string Value { get; }

        internal FormData(FormData_i data)
        {
            Result = data.result;
            // A null pointer gives a null Name rather than an empty string; otherwise the
            // zero-terminated UTF-8 bytes are read, and Value follows the same rule.
            Name = data.name == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(data.name);
            Value = data.value == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(data.value);
        }
    }

    /// <summary>オプショナルコンテンツグループ</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct OcgData
    {
        /// <summary>オブジェクト番号</summary>
        public int id;
        /// <summary>1 : 表示、0 : 非表示</summary>
        public int state;
        /// <summary>
        /// The name is held inline as a fixed 256-character ANSI buffer rather than a pointer,
        /// which sets the struct's marshaled size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string name;
    }

    /// <summary>オプショナルコンテンツグループの用途 (1 : ON、0 : OFF、-1 : 未設定)</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct OcgUsage
    {
        public int id;
        public int view;
        public int print;
        public int export;
    }
}
