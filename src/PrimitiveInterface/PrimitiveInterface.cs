/*
 * Wraps the native PdfImagerLP.dll PDF library: one interface handle is passed to every native
 * call, and the calls print or return the cross-reference data, trailer, catalog, document
 * information, page tree, indirect objects and their streams, and walk dictionaries, arrays and
 * references through object handles. Bool options become 1 or 0 before each call. Native char
 * pointers are copied into managed strings with Marshal.PtrToStringAnsi, and xref entries are
 * copied one struct at a time into managed arrays. Object-handle results are wrapped together with
 * the interface handle. The handle is closed by CloseInterface or, failing that, by the finalizer.
 */
using System;
using System.Runtime.InteropServices;

namespace TalvoDor.PdfImagerLP
{
	#region Data

	/// <summary>
	/// Holds one native interface handle and exposes overload pairs. Out-parameter forms return the
	/// native status code, string-returning forms return "" when that status is below 1, and
	/// int-numbered forms mostly reject non-positive numbers before casting to uint.
	/// </summary>
	public class PrimitiveInterface
	{
		#region DLL Imports
		/// <summary>
		/// All imports use SetLastError = false, so Marshal.GetLastWin32Error reports nothing from
		/// these calls; failure is seen only through return values.
		/// </summary>
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern void PrmCloseInterface(IntPtr h);
		/// <summary>
		/// No CharSet is given, so C# marshals the path as an ANSI string, which matches the
		/// A-suffixed entry point.
		/// </summary>
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmDocumentToFileA(IntPtr h, String path);
		/// <summary>
		/// The Show imports return an int status, but the Show wrappers below drop it.
		/// </summary>
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmShowXref(IntPtr h);
        [DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmShowTrailer(IntPtr h, int pretty);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmShowCatalog(IntPtr h, int pretty);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmShowDocumentInformation(IntPtr h, int pretty);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmShowPageTree(IntPtr h, int pretty);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmShowIndirectObject(IntPtr h, UInt32 objectNumber, int pretty);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmShowIndirectObjectWithStream(IntPtr h, UInt32 objectNumber, int pretty, int ascii);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmShowStream(IntPtr h, UInt32 objectNumber);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmStringXref(IntPtr h, out IntPtr data);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmStringTrailer(IntPtr h, int pretty, out IntPtr data);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmStringCatalog(IntPtr h, int pretty, out IntPtr data);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmStringDocumentInformation(IntPtr h, int pretty, out IntPtr data);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmStringPageTree(IntPtr h, int pretty, out IntPtr data);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmStringIndirectObject(IntPtr h, UInt32 objectNumber, int pretty, out IntPtr data);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmStringStream(IntPtr h, UInt32 objectNumber, out IntPtr data);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmIndirectObjectHasStream(IntPtr h, UInt32 objectNumber);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmGetXrefOffset(IntPtr h);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmIsXrefTable(IntPtr h);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmIsXrefStream(IntPtr h, out int num, out int gen);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmXrefTable(IntPtr h, out IntPtr data);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		protected static extern int PrmXrefStream(IntPtr h, out IntPtr data);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern PrmObjectHandle_s PrmObjectHandleTrailer(IntPtr h);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern PrmObjectHandle_s PrmObjectHandleCatalog(IntPtr h);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern PrmObjectHandle_s PrmObjectHandleDocumentInformation(IntPtr h);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern PrmObjectHandle_s PrmObjectHandlePageTree(IntPtr h);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern PrmObjectHandle_s PrmObjectHandlePage(IntPtr h, int pagenumber);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern int PrmObjectHandleGetStream(IntPtr h, PrmObjectHandle_s oh, out IntPtr data);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern int PrmObjectHandleSetStream(IntPtr h, PrmObjectHandle_s oh, IntPtr data, uint len);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern PrmObjectHandle_s PrmObjectHandleIndirect(IntPtr h, UInt32 objectNumber);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern int PrmObjectHandleLength(IntPtr h, PrmObjectHandle_s oh);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern int PrmMaxObjectNumber(IntPtr h);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern int PrmObjectHandleDictionaryLength(IntPtr h, PrmObjectHandle_s oh);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern PrmObjectHandle_s PrmObjectHandleDictionaryKey(IntPtr h, PrmObjectHandle_s doh, UInt32 idx);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern PrmObjectHandle_s PrmObjectHandleDictionaryValue(IntPtr h, PrmObjectHandle_s doh, UInt32 idx);
		/// <summary>
		/// CharSet.Ansi is spelled out here, so the dictionary key string is marshalled as
		/// single-byte characters.
		/// </summary>
		[DllImport("PdfImagerLP.dll", SetLastError = false, CharSet = CharSet.Ansi)]
		internal static extern PrmObjectHandle_s PrmObjectHandleDictionaryByString(IntPtr h, PrmObjectHandle_s doh, String key);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern PrmObjectHandle_s PrmObjectHandleDictionaryByObject(IntPtr h, PrmObjectHandle_s doh, PrmObjectHandle_s key);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern int PrmObjectHandleArrayLength(IntPtr h, PrmObjectHandle_s oh);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern PrmObjectHandle_s PrmObjectHandleArrayValue(IntPtr h, PrmObjectHandle_s oh, UInt32 idx);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern int PrmObjectHandleReferenceToNumber(IntPtr h, PrmObjectHandle_s oh);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern int PrmObjectHandleReferenceToGeneration(IntPtr h, PrmObjectHandle_s oh);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern PrmObjectHandle_s PrmObjectHandleReferenceToObject(IntPtr h, PrmObjectHandle_s oh);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern int PrmObjectHandleToBool(IntPtr h, PrmObjectHandle_s oh);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern int PrmObjectHandleToInt(IntPtr h, PrmObjectHandle_s oh);
		/// <summary>
		/// Unlike the other scalar accessors, this one returns a float straight from the native
		/// call.
		/// </summary>
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern float PrmObjectHandleToReal(IntPtr h, PrmObjectHandle_s oh);
		/// <summary>
		/// Returns a raw char pointer; ObjectHandleToStr and ObjectHandleToName turn it into a
		/// managed string.
		/// </summary>
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern IntPtr PrmObjectHandleToStr(IntPtr h, PrmObjectHandle_s oh);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern IntPtr PrmObjectHandleToName(IntPtr h, PrmObjectHandle_s oh);
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern int PrmShowObjectHandle(IntPtr h, PrmObjectHandle_s oh, int resolve, int stream, int pretty);
		/// <summary>
		/// Combines the resolve, stream and pretty flags of PrmShowObjectHandle, but returns the
		/// text through data.
		/// </summary>
		[DllImport("PdfImagerLP.dll", SetLastError = false)]
		internal static extern int PrmStringObjectHandle(IntPtr h, PrmObjectHandle_s oh, int resolve, int stream, int pretty, out IntPtr data);
		#endregion

		/// <summary>
		/// The native interface handle. It is passed to every import and copied into every
		/// PrmObjectHandle this class creates.
		/// </summary>
		private IntPtr handle;

		#region Functions

		// constructor/destructor
		public PrimitiveInterface(IntPtr h)
		{
			// The handle is stored as given, with no check; every later call relies on it being a
			// live interface.
			handle = h;
		}

		// need to free the interface
		~PrimitiveInterface()
        {
			// Runs only if CloseInterface was never called, because CloseInterface suppresses
			// finalization.
			PrmCloseInterface(handle);
        }

		// wrapper for the handle release
		public void CloseInterface()
		{
			// The native interface is closed first. The next line then keeps the finalizer from
			// passing the same handle to PrmCloseInterface a second time.
			PrmCloseInterface(handle);
			GC.SuppressFinalize(this);
		}

		// write document to file with specified path
		public int DocumentToFile(String outputFilePath)
        {
			// Returns the native status unchanged; the path is marshalled as ANSI by the import.
			return PrmDocumentToFileA(handle, outputFilePath);
        }
		// show xref table
		public void ShowXref()
        {
			// The native status is discarded here and in the other Show wrappers; use the String
			// forms when a result code is needed.
			PrmShowXref(handle);
        }
        // show trailer dictionary
		public void ShowTrailer(bool pretty = false)
        {
			// The bool becomes 1 or 0 because the native side takes an int flag; the same
			// conversion is used for every pretty, ascii, resolve and stream option.
			PrmShowTrailer(handle, pretty ? 1 : 0);
        }
        // show document catalog
		public void ShowCatalog(bool pretty = false)
        {
			PrmShowCatalog(handle, pretty ? 1 : 0);
        }
        // show document info
		public void ShowDocumentInformation(bool pretty = false)
        {
			PrmShowDocumentInformation(handle, pretty ? 1 : 0);
        }
        // show page tree
		public void ShowPageTree(bool pretty = false)
        {
			PrmShowPageTree(handle, pretty ? 1 : 0);
        }
        // show indirect object
		public void ShowIndirectObject(uint objectNumber, bool pretty = false)
        {
			PrmShowIndirectObject(handle, objectNumber, pretty ? 1 : 0);
        }
		/// <summary>
		/// Numbers of 0 or below make no native call at all, so for example ShowIndirectObject(-3)
		/// just returns without any output.
		/// </summary>
		public void ShowIndirectObject(int objectNumber, bool pretty = false)
        {
			if (objectNumber > 0)
				PrmShowIndirectObject(handle, (uint)objectNumber, pretty ? 1 : 0);
        }
        // show indirect object including stream
		public void ShowIndirectObjectWithStream(uint objectNumber, bool pretty = false, bool ascii = false)
        {
			PrmShowIndirectObjectWithStream(handle, objectNumber, pretty ? 1 : 0, ascii ? 1 : 0);
        }
		/// <summary>
		/// Same guard as the int ShowIndirectObject: 0 and negatives are dropped before the cast to
		/// uint.
		/// </summary>
		public void ShowIndirectObjectWithStream(int objectNumber, bool pretty = false, bool ascii = false)
        {
			if (objectNumber > 0)
				PrmShowIndirectObjectWithStream(handle, (uint)objectNumber, pretty ? 1 : 0, ascii ? 1 : 0);
        }
        // show stream independently
		public void ShowStream(uint objectNumber)
        {
			PrmShowStream(handle, objectNumber);
        }
		public void ShowStream(int objectNumber)
        {
			if (objectNumber > 0)
				PrmShowStream(handle, (uint)objectNumber);
        }
        // return xref table as string
		public int StringXref(out String data)
        {
			IntPtr handVal;
			// The out form converts the pointer whatever the status is. PtrToStringAnsi yields
			// null for a zero pointer, so data can be null when the native side returns none.
			int rVal = PrmStringXref(handle, out handVal);
			data = Marshal.PtrToStringAnsi(handVal);
			return rVal;
        }
		public String StringXref()
        {
			IntPtr handVal;
			// A status of 0 counts as failure as well as negatives, so an empty result and an
			// error both come back as "".
			if (PrmStringXref(handle, out handVal) < 1)
				return "";
			return Marshal.PtrToStringAnsi(handVal);
        }
		// return trailer dictionary as string
		public int StringTrailer(bool pretty, out String data)
        {
			IntPtr handVal;
			// Returns the raw status, and data holds whatever the native pointer decodes to, even
			// on failure.
			int rVal = PrmStringTrailer(handle, pretty ? 1 : 0, out handVal);
			data = Marshal.PtrToStringAnsi(handVal);
			return rVal;
        }
		public String StringTrailer(bool pretty = false)
        {
			IntPtr handVal;
			// Same rule as StringXref(): any status below 1 gives "" instead of reading the
			// pointer.
			if (PrmStringTrailer(handle, pretty ? 1 : 0, out handVal) < 1)
				return "";
			return Marshal.PtrToStringAnsi(handVal);
        }
		// return document catalog as string
		public int StringCatalog(bool pretty, out String data)
        {
			IntPtr handVal;
			// Status passed through and pointer decoded unconditionally, as in the other
			// out-parameter String forms.
			int rVal = PrmStringCatalog(handle, pretty ? 1 : 0, out handVal);
			data = Marshal.PtrToStringAnsi(handVal);
			return rVal;
        }
		public String StringCatalog(bool pretty = false)
        {
			IntPtr handVal;
			if (PrmStringCatalog(handle, pretty ? 1 : 0, out handVal) < 1)
				return "";
			return Marshal.PtrToStringAnsi(handVal);
        }

		// return document information dictionary as string
		public int StringDocumentInformation(bool pretty, out String data)
        {
			IntPtr handVal;
			// Same pattern as StringCatalog: the status goes back to the caller and the pointer is
			// decoded either way.
			int rVal = PrmStringDocumentInformation(handle, pretty ? 1 : 0, out handVal);
			data = Marshal.PtrToStringAnsi(handVal);
			return rVal;
        }
		public String StringDocumentInformation(bool pretty = false)
        {
			IntPtr handVal;
			if (PrmStringDocumentInformation(handle, pretty ? 1 : 0, out handVal) < 1)
				return "";
			return Marshal.PtrToStringAnsi(handVal);
        }
		// return page tree as string
		public int StringPageTree(bool pretty, out String data)
        {
			IntPtr handVal;
			// Same out-parameter pattern; a status below 1 is left for the caller to interpret.
			int rVal = PrmStringPageTree(handle, pretty ? 1 : 0, out handVal);
			data = Marshal.PtrToStringAnsi(handVal);
			return rVal;
        }
		public String StringPageTree(bool pretty = false)
        {
			IntPtr handVal;
			if (PrmStringPageTree(handle, pretty ? 1 : 0, out handVal) < 1)
				return "";
			return Marshal.PtrToStringAnsi(handVal);
        }
		// return indirect object as string
		public int StringIndirectObject(UInt32 objectNumber, bool pretty, out String data)
        {
			IntPtr handVal;
			// The uint form sends any number to the native call, 0 included.
			int rVal = PrmStringIndirectObject(handle, objectNumber, pretty ? 1 : 0, out handVal);
			data = Marshal.PtrToStringAnsi(handVal);
			return rVal;
        }
		public int StringIndirectObject(int objectNumber, bool pretty, out String data)
        {
			// Non-positive numbers skip the native call; the caller gets -1 and an empty string.
			if (objectNumber <= 0)
			{
				data = "";
				return -1;
			}
			IntPtr handVal;
			int rVal = PrmStringIndirectObject(handle, (uint)objectNumber, pretty ? 1 : 0, out handVal);
			data = Marshal.PtrToStringAnsi(handVal);
			return rVal;
        }
		public String StringIndirectObject(UInt32 objectNumber, bool pretty = false)
        {
			IntPtr handVal;
			if (PrmStringIndirectObject(handle, objectNumber, pretty ? 1 : 0, out handVal) < 1)
				return "";
			return Marshal.PtrToStringAnsi(handVal);
        }
		public String StringIndirectObject(int objectNumber, bool pretty = false)
        {
			// Only negatives are rejected here, so 0 reaches the native call as 0u. This differs
			// from the out-parameter int overload, which also rejects 0.
			if (objectNumber < 0)
				return "";
			IntPtr handVal;
			if (PrmStringIndirectObject(handle, (uint)objectNumber, pretty ? 1 : 0, out handVal) < 1)
				return "";
			return Marshal.PtrToStringAnsi(handVal);
        }
		// return stream portion of object as string
		public int StringStream(UInt32 objectNumber, out String data)
        {
			IntPtr handVal;
			// Decodes the pointer even when the status signals failure, unlike the int overload
			// below.
			int rVal = PrmStringStream(handle, objectNumber, out handVal);
			data = Marshal.PtrToStringAnsi(handVal);
			return rVal;
        }
		public int StringStream(int objectNumber, out String data)
        {
			// data is preset to "" so it stays empty when the number is rejected or the native
			// status is 0 or below.
			data = "";
			if (objectNumber <= 0)
				return -1;
			IntPtr handVal;
			int rVal = PrmStringStream(handle, (uint)objectNumber, out handVal);
			// The pointer is converted only for a positive status; otherwise the native code is
			// returned as is.
			if (rVal <= 0)
				return rVal;
			data = Marshal.PtrToStringAnsi(handVal);
			return rVal;
        }
		public String StringStream(UInt32 objectNumber)
        {
			IntPtr handVal;
			// A status below 1 gives "", so an empty stream and a failure look the same to the
			// caller.
			if (PrmStringStream(handle, objectNumber, out handVal) < 1)
				return "";
			return Marshal.PtrToStringAnsi(handVal);
        }
		public String StringStream(int objectNumber)
        {
			// No range check here: the int is reinterpreted as UInt32, so -1 becomes 4294967295
			// and goes to the native call.
			return StringStream((UInt32)objectNumber);
        }
		// return bool to verify object has stream
		public int IndirectObjectHasStream(UInt32 objectNumber)
        {
			// Passes the native int through unchanged, not as a bool; nonzero and error values are
			// left to the caller.
			return PrmIndirectObjectHasStream(handle, objectNumber);
        }
		public int IndirectObjectHasStream(int objectNumber)
        {
			if (objectNumber > 0)
				return PrmIndirectObjectHasStream(handle, (uint)objectNumber);
			// Non-positive numbers return the library's invalid-argument code instead of making a
			// native call.
			return (int)error.MLP_INVALID_ARG_VALUE;
        }
		// return xref offset
		public int GetXrefOffset()
        {
			return PrmGetXrefOffset(handle);
        }
		// return bool to verify xref type
		public int IsXrefTable()
        {
			return PrmIsXrefTable(handle);
        }
		// return bool to verify xref type
		public int IsXrefStream(out int num, out int gen)
        {
			// Both out values come straight from the native call; the shorter overloads below
			// discard gen, or both.
			return PrmIsXrefStream(handle, out num, out gen);
        }
		public int IsXrefStream(out int num)
        {
			int gen;
			return PrmIsXrefStream(handle, out num, out gen);
        }
		public int IsXrefStream()
        {
			int num, gen;
			return PrmIsXrefStream(handle, out num, out gen);
        }
		// return xref table as array of objects
		public int XrefTable(out PrmDocumentXref[] objAry)
        {
			IntPtr retHandle;
			// A negative rVal is an error code and is returned unchanged. Otherwise rVal is the
			// number of entries at retHandle.
			int rVal = PrmXrefTable(handle, out retHandle);
			if (rVal < 0)
			{
				objAry = null;
				return rVal;
			}
			// An rVal of 0 gives an empty array, and the method still returns 0.
			objAry = new PrmDocumentXref[rVal];
			IntPtr ptr = retHandle;
			// Entries are read at retHandle + i * sizeof(PrmDocumentXref_s). For example, with
			// rVal = 3 and a struct size of 24, reads happen at offsets 0, 24 and 48. The Int64
			// cast keeps the pointer arithmetic 64-bit.
			for (int i = 0; i < rVal; i++, ptr = (IntPtr)((Int64)ptr + Marshal.SizeOf(typeof(PrmDocumentXref_s))))
			{
				objAry[i] = new PrmDocumentXref();
				// Each native struct is copied into a managed PrmDocumentXref, so the array does
				// not depend on the native buffer after this loop.
				objAry[i]._handle = (PrmDocumentXref_s)Marshal.PtrToStructure(ptr, typeof(PrmDocumentXref_s));
			}
			// Success returns 0, not the count; callers take the entry count from objAry.Length.
			return 0;
		}
		public PrmDocumentXref[] XrefTable()
        {
			PrmDocumentXref[] objAry;
			// Only a negative status becomes null; a zero-entry table comes back as an empty
			// array.
			if (XrefTable(out objAry) < 0)
				return null;
			return objAry;
        }
		// return xref stream as array of objects
		public int XrefStream(out PrmDocumentXref[] objAry)
        {
			IntPtr retHandle;
			// Same count-and-copy layout as XrefTable, but read from the native xref-stream entry
			// point; this method has no array-returning overload.
			int rVal = PrmXrefStream(handle, out retHandle);
			if (rVal < 0)
			{
				objAry = null;
				return rVal;
			}
			objAry = new PrmDocumentXref[rVal];
			IntPtr ptr = retHandle;
			for (int i = 0; i < rVal; i++, ptr = (IntPtr)((Int64)ptr + Marshal.SizeOf(typeof(PrmDocumentXref_s))))
			{
				objAry[i] = new PrmDocumentXref();
				objAry[i]._handle = (PrmDocumentXref_s)Marshal.PtrToStructure(ptr, typeof(PrmDocumentXref_s));
			}
			return 0;
		}
		// return object handle to trailer
		public PrmObjectHandle ObjectHandleTrailer()
        {
			// Each wrapper stores the native handle struct next to the interface handle it came
			// from. The handle is not checked, so failure shows up only in what the struct holds.
			return new PrmObjectHandle() { _handle = PrmObjectHandleTrailer(handle), _interfaceHandle = handle };
        }
		// return object handle to document catalog
		public PrmObjectHandle ObjectHandleCatalog()
        {
			return new PrmObjectHandle() { _handle = PrmObjectHandleCatalog(handle), _interfaceHandle = handle };
        }
		// return object handle to document information
		public PrmObjectHandle ObjectHandleDocumentInformation()
        {
			return new PrmObjectHandle() { _handle = PrmObjectHandleDocumentInformation(handle), _interfaceHandle = handle };
        }
		// return object handle to page tree
		public PrmObjectHandle ObjectHandlePageTree()
        {
			return new PrmObjectHandle() { _handle = PrmObjectHandlePageTree(handle), _interfaceHandle = handle };
        }
		// return object handle to page
		public PrmObjectHandle ObjectHandlePage(int pageNumber)
        {
			// The page number goes to the native call unchanged, with no range check in this
			// class.
			return new PrmObjectHandle() { _handle = PrmObjectHandlePage(handle, pageNumber), _interfaceHandle = handle };
        }
		public PrmObjectHandle ObjectHandlePage(UInt32 pageNumber)
        {
			// The uint is cast to int, so values above int.MaxValue turn negative before the
			// native call.
			return ObjectHandlePage((int)pageNumber);
        }
		// return string of stream for object handle
		public int ObjectHandleGetStream(PrmObjectHandle objectHandle, out String data)
        {
			// data starts as "" so it stays empty when the native status is 0 or below.
			data = "";
			IntPtr retData;
			int rVal = PrmObjectHandleGetStream(handle, objectHandle._handle, out retData);
			if (rVal < 1)
				return rVal;
			// PtrToStringAnsi stops at the first zero byte, so binary stream data can come back
			// shortened; the byte[] overload copies the full length instead.
			data = Marshal.PtrToStringAnsi(retData);
			return rVal;
        }
		public int ObjectHandleGetStream(PrmObjectHandle objectHandle, out Byte[] data)
        {
			IntPtr retData;
			int rVal = PrmObjectHandleGetStream(handle, objectHandle._handle, out retData);
			if (rVal < 1)
			{
				data = null;
				return rVal;
			}
			// The positive status is used as the exact byte count, so the array holds rVal bytes
			// copied from the native buffer.
			data = new Byte[rVal];
			Marshal.Copy(retData, data, 0, rVal);
			return rVal;
        }
		public String ObjectHandleGetStream(PrmObjectHandle objectHandle)
        {
			IntPtr retData;
			// Any status below 1 gives ""; text is decoded up to the first zero byte.
			if (PrmObjectHandleGetStream(handle, objectHandle._handle, out retData) < 1)
				return "";
			return Marshal.PtrToStringAnsi(retData);
        }
		// For this method, the input data will be copied into the interface
		// form, and the original data may be disposed or altered
		public int ObjectHandleSetStream(PrmObjectHandle objectHandle, Byte[] data, uint len)
        {
			IntPtr valData;
			try
			{
				// The unmanaged buffer is exactly len bytes; an allocation failure is mapped to
				// the library's memory-error code instead of throwing.
				valData = Marshal.AllocHGlobal((int)len);
			}
			catch(OutOfMemoryException)
			{
				return (int)error.MLP_MEMORY_ERROR;
			}
			// len must not be larger than data.Length, because Marshal.Copy throws if asked to
			// read past the end of the array.
			Marshal.Copy(data, 0, valData, (int)len);
			int rVal = PrmObjectHandleSetStream(handle, objectHandle._handle, valData, len);
			// The buffer is freed straight after the native call, whatever rVal is.
			Marshal.FreeHGlobal(valData);
			return rVal;
        }
		public int ObjectHandleSetStream(PrmObjectHandle objectHandle, Byte[] data)
        {
			// Sends the whole array; data must not be null, because its Length is read here.
			return ObjectHandleSetStream(objectHandle, data, (uint)data.Length);
        }
		// return object handle to object with specified number
		public PrmObjectHandle ObjectHandleIndirect(UInt32 objectNumber)
        {
			// The uint form forwards any number, 0 included, without a check.
			return new PrmObjectHandle() { _handle = PrmObjectHandleIndirect(handle, objectNumber), _interfaceHandle = handle };
        }
		public PrmObjectHandle ObjectHandleIndirect(int objectNumber)
        {
			// Non-positive numbers return null, not a wrapped handle, so callers of this overload
			// must check for null.
			if (objectNumber <= 0)
				return null;
			return new PrmObjectHandle() { _handle = PrmObjectHandleIndirect(handle, (uint)objectNumber), _interfaceHandle = handle };
        }
		// return object length
		public int ObjectHandleLength(PrmObjectHandle objectHandle)
        {
			// Native length passed through; the class does not interpret it.
			return PrmObjectHandleLength(handle, objectHandle._handle);
        }
		public int MaxObjectNumber()
        {
			// The largest object number as reported by the native side; useful as the upper bound
			// when looping over ObjectHandleIndirect.
			return PrmMaxObjectNumber(handle);
        }
		// return dictionary length
		public int ObjectHandleDictionaryLength(PrmObjectHandle objectHandle)
        {
			// The dictionary entry count. Indexes valid for ObjectHandleDictionaryKey and
			// ObjectHandleDictionaryValue are presumably below it.
			return PrmObjectHandleDictionaryLength(handle, objectHandle._handle);
        }
		// return object handle to dictionary key at specified index (0 indexed)
		public PrmObjectHandle ObjectHandleDictionaryKey(PrmObjectHandle objectHandle, uint index)
        {
			// The index goes to the native call unchanged; bounds are left to the native side.
			return new PrmObjectHandle() { _handle = PrmObjectHandleDictionaryKey(handle, objectHandle._handle, index), _interfaceHandle = handle };
        }
		public PrmObjectHandle ObjectHandleDictionaryKey(PrmObjectHandle objectHandle, int index)
        {
			// A negative index returns null rather than being cast to a huge uint.
			if (index < 0)
				return null;
			return new PrmObjectHandle() { _handle = PrmObjectHandleDictionaryKey(handle, objectHandle._handle, (uint)index), _interfaceHandle = handle };
        }
		// return object handle to dictionary value at specified index (0 indexed)
		public PrmObjectHandle ObjectHandleDictionaryValue(PrmObjectHandle objectHandle, uint index)
        {
			// Pairs with ObjectHandleDictionaryKey: the same index gives the value for that key.
			return new PrmObjectHandle() { _handle = PrmObjectHandleDictionaryValue(handle, objectHandle._handle, index), _interfaceHandle = handle };
        }
		public PrmObjectHandle ObjectHandleDictionaryValue(PrmObjectHandle objectHandle, int index)
        {
			// A negative index returns null, the same as in the key overload.
			if (index < 0)
				return null;
			return new PrmObjectHandle() { _handle = PrmObjectHandleDictionaryValue(handle, objectHandle._handle, (uint)index), _interfaceHandle = handle };
        }
		// return object handle to dictionary value using key name
		public PrmObjectHandle ObjectHandleDictionaryByString(PrmObjectHandle objectHandle, String key)
        {
			// The key goes to the native call as an ANSI string.
			return new PrmObjectHandle() { _handle = PrmObjectHandleDictionaryByString(handle, objectHandle._handle, key), _interfaceHandle = handle };
        }
		// return object handle to dictionary value using object key (any kind)
		public PrmObjectHandle ObjectHandleDictionaryByObject(PrmObjectHandle objectHandle, PrmObjectHandle key)
        {
			// Both handles must come from this interface, because only their _handle structs are
			// passed along.
			return new PrmObjectHandle() { _handle = PrmObjectHandleDictionaryByObject(handle, objectHandle._handle, key._handle), _interfaceHandle = handle };
        }
		// return array length
		public int ObjectHandleArrayLength(PrmObjectHandle objectHandle)
        {
			// Native array length passed through unchanged.
			return PrmObjectHandleArrayLength(handle, objectHandle._handle);
        }
		// return object handle to array object at specified index (0 indexed)
		public PrmObjectHandle ObjectHandleArrayValue(PrmObjectHandle objectHandle, uint index)
        {
			return new PrmObjectHandle() { _handle = PrmObjectHandleArrayValue(handle, objectHandle._handle, index), _interfaceHandle = handle };
        }
		public PrmObjectHandle ObjectHandleArrayValue(PrmObjectHandle objectHandle, int index)
        {
			if (index < 0)
				return null;
			// A negative index returns null; other indexes are cast to uint and sent on unchecked.
			return new PrmObjectHandle() { _handle = PrmObjectHandleArrayValue(handle, objectHandle._handle, (uint)index), _interfaceHandle = handle };
        }
		// return reference generation
		public int ObjectHandleReferenceToGeneration(PrmObjectHandle objectHandle)
        {
			// The native int result is returned as is.
			return PrmObjectHandleReferenceToGeneration(handle, objectHandle._handle);
        }
		// return object handle to reference object
		public PrmObjectHandle ObjectHandleReferenceToObject(PrmObjectHandle objectHandle)
        {
			// The result is wrapped with this interface handle like every other object handle.
			return new PrmObjectHandle() { _handle = PrmObjectHandleReferenceToObject(handle, objectHandle._handle), _interfaceHandle = handle };
        }
		// return bool value
		public bool ObjectHandleToBool(PrmObjectHandle objectHandle)
        {
			// Any nonzero native result, negatives included, is read as true.
			if (PrmObjectHandleToBool(handle, objectHandle._handle) == 0)
				return false;
			return true;
        }
		// return integer value
		public int ObjectHandleToInt(PrmObjectHandle objectHandle)
        {
			// The native int is passed through, with no way to tell a value from an error code.
			return PrmObjectHandleToInt(handle, objectHandle._handle);
        }
		// return real value
		public float ObjectHandleToReal(PrmObjectHandle objectHandle)
        {
			return PrmObjectHandleToReal(handle, objectHandle._handle);
        }
		// return string value
		public String ObjectHandleToStr(PrmObjectHandle objectHandle)
        {
			// A zero pointer from the native side makes PtrToStringAnsi return null rather than
			// "".
			return Marshal.PtrToStringAnsi(PrmObjectHandleToStr(handle, objectHandle._handle));
        }
		// return name value
		public String ObjectHandleToName(PrmObjectHandle objectHandle)
        {
			// Same conversion as ObjectHandleToStr, from the name entry point.
			return Marshal.PtrToStringAnsi(PrmObjectHandleToName(handle, objectHandle._handle));
        }
		// show the requested object
		// with resolution of indirect references
		public int ShowObjectHandle(PrmObjectHandle objectHandle, bool resolve = false,
							 bool stream = false, bool pretty = false)
        {
			// The three bools become 1 or 0; the native status is returned, unlike the
			// document-level Show wrappers.
			return PrmShowObjectHandle(handle, objectHandle._handle, resolve ? 1 : 0,
								 stream ? 1 : 0, pretty ? 1 : 0);
        }
		// return string output for the requested object
		// with resolution of indirect references
		private int StringObjectHandle(PrmObjectHandle objectHandle, int resolve, int stream, int pretty, out String data)
        {
			IntPtr outData;
			// Shared core for both public overloads, taking the flags already converted to int.
			int rVal = PrmStringObjectHandle(handle, objectHandle._handle, resolve, stream, pretty, out outData);
			if (rVal > 0)
			{
				// The pointer is decoded only for a positive status; otherwise data is "" and the
				// status is still returned.
				data = Marshal.PtrToStringAnsi(outData);
				return rVal;
			}
			data = "";
			return rVal;
        }
		public int StringObjectHandle(PrmObjectHandle objectHandle, bool resolve, bool stream, bool pretty, out String data)
        {
			data = "";
			// Converts the three bools to 1 or 0 and forwards, returning the native status with
			// data set by the private overload.
			return StringObjectHandle(objectHandle, resolve ? 1 : 0, stream ? 1 : 0, pretty ? 1 : 0, out data);
        }
		public String StringObjectHandle(PrmObjectHandle objectHandle, bool resolve = false, bool stream = false, bool pretty = false)
        {
			String data;
			// Any status of 0 or below gives "", so the caller can't tell empty output from an
			// error.
			if (StringObjectHandle(objectHandle, resolve ? 1 : 0, stream ? 1 : 0, pretty ? 1 : 0, out data) > 0)
				return data;
			return "";
        }

		#endregion
	}

	#endregion
}
