using System;
using System.Runtime.InteropServices;

namespace TalvoDor.PdfImagerLP
{
	[StructLayout(LayoutKind.Sequential)]
	internal struct PrmObjectHandle_s
	{
		internal IntPtr obj;
	}

	// handle to an object of the interface; it goes with its interface
	public class PrmObjectHandle
	{
		internal PrmObjectHandle_s _handle;
		internal IntPtr _interfaceHandle;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct PrmDocumentXref_s
	{
		internal int number;
		internal int generation;
		internal int type;
		internal long offset;
	}

	// one entry of the cross-reference:
	// type 0 free, 1 in the file at Offset, 2 in the object stream numbered Offset
	public class PrmDocumentXref
	{
		internal PrmDocumentXref_s _handle;

		public int Number { get { return _handle.number; } }
		public int Generation { get { return _handle.generation; } }
		public int Type { get { return _handle.type; } }
		public long Offset { get { return _handle.offset; } }
	}
}
