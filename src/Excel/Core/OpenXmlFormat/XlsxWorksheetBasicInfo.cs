/*
 * Carries a worksheet's name, row and column counts and index, settable only inside this assembly.
 */
using System;

namespace Excel.Core.OpenXmlFormat
{
	public class XlsxWorksheetBasicInfo
	{
		public String Name { get; internal set; }

		public int Rows { get; internal set; }

		public int Cols { get; internal set; }

		public int Index { get; internal set; }
	}
}
