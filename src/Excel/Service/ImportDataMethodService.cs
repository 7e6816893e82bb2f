/*
 * Reads the first worksheet of an .xlsx workbook with the Open XML SDK, and uses EPPlus only for
 * the template marker check. It validates mapped columns row by row against a DTO type and against
 * lists of allowed values, turns chosen rows into DTO objects, and writes error workbooks beside
 * the source file. A dictionary from property name to header text drives every step: header cells
 * are matched against it to find column indexes, and values come back keyed by property name.
 * Validation returns 1-based row numbers, and the lookup checks and row extractors read stored row
 * n - 1 with them, so all of them count rows by position in the stored row list. Methods ending in
 * Extended, and the service lookup check, expect a top row above a second header row; the others
 * expect a single header in the first row.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Excel.Models;
using Excel.Models.Upload;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Excel.Service
{
    /// <summary>
    /// The outputs chain together: validation yields correct row numbers, which feed the lookup
    /// check and the row extractor; the extracted dictionaries feed GetTheListOfMappableDataType
    /// and the data error writers. The class has no fields, so each call keeps its state in locals.
    /// </summary>
    public static class ImportDataMethodService
    {
        /// <summary>
        /// Treats a workbook as a generated template only when it has a worksheet named _meta whose
        /// B1 shows non-blank text; that text is not compared with anything. A null or blank path,
        /// a missing file and any failure to open or read the package all give false rather than an
        /// exception.
        /// </summary>
        public static bool IsValidTemplateFromSystemExcel(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
                return false;

            if (!File.Exists(filePath))
                return false;

            try
            {
                // The using declaration disposes the package when the try block ends, so the file
                // is released whichever return runs.
                using var excelPackage = new ExcelPackage(new FileInfo(filePath));
                var metaSheet = excelPackage.Workbook.Worksheets["_meta"];
                if (metaSheet == null)
                    return false;

                // Text is the cell's displayed, formatted text, so a number or formula result also
                // counts, as long as it renders as something non-blank.
                var cellValue = metaSheet.Cells["B1"].Text;
                if (string.IsNullOrWhiteSpace(cellValue))
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks the header row of the two-header layout. It reads the second stored row of the
        /// first listed sheet, collects the trimmed non-blank cell texts, and returns true when
        /// every required header is among them. Order and extra headers are ignored, an empty
        /// required list always passes, and every failure, including the exceptions thrown inside,
        /// ends as false.
        /// </summary>
        public static bool ExcelContainsRequiredHeadersExtended(string filePath, List<string> requiredHeaders)
        {
            if (!File.Exists(filePath))
                return false;

            try
            {
                using var doc = SpreadsheetDocument.Open(filePath, false);
                var workbookPart = doc.WorkbookPart;
                // These throws only leave through the catch below, so the caller sees false and
                // never the message.
                if (workbookPart == null) throw new Exception("WorkbookPart not found.");

                // The first Sheet element in the workbook's sheet list is the first tab.
                var sheet = workbookPart.Workbook.Sheets.Elements<Sheet>().FirstOrDefault();
                if (sheet == null) throw new Exception("Worksheet not found.");

                var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
                var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();
                if (sheetData == null) throw new Exception("SheetData not found.");

                // The rows are materialised so they can be addressed by position. rows[1] is the
                // second stored Row element, and it is sheet row 2 only when row 1 is also stored.
                var rows = sheetData.Elements<Row>().ToList();
                if (rows.Count < 2)
                    throw new Exception("Worksheet does not contain a header row at row 2.");

                var headerRow = rows[1]; // Second header row
                var headers = new List<string>();
                foreach (var cell in headerRow.Elements<Cell>())
                {
                    // Cells are read in stored order, so header cells that are not stored leave no
                    // entry. GetCellValue resolves shared strings.
                    var value = GetCellValue(doc, cell)?.Trim();
                    if (!string.IsNullOrWhiteSpace(value))
                        headers.Add(value);
                }

                // List.Contains uses ordinal string equality, so a required Name does not match a
                // header reading name or one with extra inner spaces.
                return requiredHeaders.All(h => headers.Contains(h));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same check as the Extended variant, but for a single-header layout, reading the first
        /// stored row. It does not null-check the workbook part or the sheet data; a missing one
        /// raises a NullReferenceException, which the catch still turns into false.
        /// </summary>
        public static bool ExcelContainsRequiredHeaders(string filePath, List<string> requiredHeaders)
        {
            if (!File.Exists(filePath))
                return false;

            try
            {
                using var doc = SpreadsheetDocument.Open(filePath, false);
                var workbookPart = doc.WorkbookPart;
                var sheet = workbookPart.Workbook.Sheets.Elements<Sheet>().FirstOrDefault();
                if (sheet == null) throw new Exception("Worksheet not found.");

                // Gets the worksheet part through the sheet's relationship id and lists its stored
                // rows in one chain.
                var rows = ((WorksheetPart)workbookPart.GetPartById(sheet.Id)).Worksheet.GetFirstChild<SheetData>().Elements<Row>().ToList();
                if (rows.Count == 0) throw new Exception("Worksheet contains no rows.");

                var headerRow = rows[0];
                var headers = new List<string>();
                foreach (var cell in headerRow.Elements<Cell>())
                {
                    var value = GetCellValue(doc, cell)?.Trim();
                    // IsNullOrEmpty on a trimmed value acts like the whitespace check in the
                    // Extended variant, because trimming has already removed any blanks.
                    if (!string.IsNullOrEmpty(value))
                        headers.Add(value);
                }

                // Check if all required headers exist
                return requiredHeaders.All(h => headers.Contains(h));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Maps each public property name of T to the header text a user sees: the Name of its
        /// Display attribute when that is set and non-blank, otherwise the property name itself.
        /// The result has the property-name-to-header shape that the mapping parameters of the
        /// extraction, validation and writer methods take.
        /// </summary>
        public static Dictionary<string, string> GetPropertyDisplayNames<T>()
        {
            var dict = new Dictionary<string, string>();

            foreach (var prop in typeof(T).GetProperties())
            {
                var displayAttr = prop.GetCustomAttributes(typeof(DisplayAttribute), false)
                                      .Cast<DisplayAttribute>()
                                      .FirstOrDefault();

                // Use Display(Name) if present, else property name
                var displayName = displayAttr != null && !string.IsNullOrWhiteSpace(displayAttr.Name)
                                      ? displayAttr.Name
                                      : prop.Name;

                // Assigning through the indexer means a property name that appears twice
                // overwrites the earlier entry instead of throwing.
                dict[prop.Name] = displayName;
            }

            return dict;
        }

        /// <summary>
        /// Extracts selected columns from an Excel sheet based on property mapping.
        /// </summary>
        /// <param name="filePath">The full file path to the Excel file.</param>
        /// <param name="mapping">
        /// Dictionary where:
        /// - Key = property name (e.g., "TotalAdmittedService", "Name")
        /// - Value = column display header name (e.g., "Total Admitted", "Name ")
        /// </param>
        /// <returns>List of dictionaries, one per row, where each dictionary contains requested fields.</returns>
        public static List<Dictionary<string, string>> ExtractSelectedColumns(
            string filePath,
            Dictionary<string, string> mapping)
        {
            // Each stored row after the header becomes one dictionary, in sheet order. A stored
            // row whose mapped cells are all empty is still returned, as a dictionary of empty
            // strings.
            var result = new List<Dictionary<string, string>>();

            // The missing-file check sits before the try, so this exception reaches the caller
            // without the console line written by the catch.
            if (!File.Exists(filePath))
                throw new FileNotFoundException("Excel file not found at: " + filePath);

            try
            {
                using var doc = SpreadsheetDocument.Open(filePath, false);
                var workbookPart = doc.WorkbookPart;
                var sheet = workbookPart.Workbook.Sheets.Elements<Sheet>().FirstOrDefault();
                if (sheet == null) throw new Exception("Worksheet not found.");

                var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
                var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();

                var rows = sheetData.Elements<Row>().ToList();
                if (rows.Count == 0) throw new Exception("Worksheet contains no rows.");

                // Get header row
                var headerRow = rows[0];
                var headers = new List<string>();
                // Header texts are kept untrimmed and in stored-cell order. A text's position in
                // this list is later used as a 0-based column index, and the two agree only when
                // the header row stores a cell for every column from A up to it.
                foreach (var cell in headerRow.Elements<Cell>())
                {
                    headers.Add(GetCellValue(doc, cell));
                }

                // Build index map for mapping dictionary
                var extractorIndexes = new Dictionary<string, int>();
                foreach (var kv in mapping)
                {
                    string displayHeader = kv.Value; // The name seen in Excel
                    // IndexOf returns the first match, so a repeated header maps to its leftmost
                    // stored cell. A header missing from the sheet leaves that property out of
                    // every row dictionary.
                    int index = headers.IndexOf(displayHeader);
                    if (index >= 0)
                        extractorIndexes[kv.Key] = index;
                }

                // Extract rows
                for (int i = 1; i < rows.Count; i++)
                {
                    var row = rows[i];
                    var rowData = new Dictionary<string, string>();

                    foreach (var kv in extractorIndexes)
                    {
                        int columnIndex = kv.Value;
                        // GetCellByColumnIndex returns null for a cell that is not stored, and
                        // GetCellValue turns that into an empty string, so sparse rows still give
                        // a value for every found column.
                        var cell = GetCellByColumnIndex(row, columnIndex);
                        string value = GetCellValue(doc, cell);
                        rowData[kv.Key] = value; // Key uses property name for mapping later
                    }

                    result.Add(rowData);
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged. The bare throw rethrows the same exception with its
                // stack trace, so the caller still sees the error as it was raised.
                Console.WriteLine("Error processing Excel file: " + ex.Message);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Validates the data rows of a two-header sheet against the property types and Required
        /// attributes of T, and sorts the rows into correct and incorrect ones. Header texts come
        /// from the second stored row and data starts at the third. Each row is first tested for
        /// being blank, then checked column by column with IsValidDataType, then compared with
        /// earlier rows for duplicates. The result holds the row dictionaries, their row numbers,
        /// the first error per bad row and a count that leaves out blank rows.
        /// </summary>
        public static FieldsForValidationToDataTypeDTO GetTheDataAfterValidationExtended<T>(
            string filePath,
            Dictionary<string, string> mapping)
        {
            FieldsForValidationToDataTypeDTO returnedValue = new FieldsForValidationToDataTypeDTO();

            if (!File.Exists(filePath))
                throw new FileNotFoundException("Excel file not found at: " + filePath);

            // HeadingsName lists every mapping key. This includes keys whose header is not found
            // in the sheet; those keys never appear in the row dictionaries.
            returnedValue.HeadingsName = mapping.Keys.ToList();
            List<int> correctedRowNumber = new List<int>();
            List<int> inCorrectedRowNumber = new List<int>();
            // Keyed by row number, with one message per incorrect row: either the first invalid
            // column or a duplicate notice.
            Dictionary<int, string> incorectedRecordWithError=new Dictionary<int, string>();
            // Counts the data rows skipped as blank; the count is subtracted from TotalDataCount
            // after the loop.
            int totalDataRemovedNumber = 0;
            try
            {
                using var doc = SpreadsheetDocument.Open(filePath, false);

                // These null-coalescing throws land in the catch below, which logs the full
                // exception text and rethrows it to the caller.
                var workbookPart = doc.WorkbookPart ?? throw new Exception("WorkbookPart not found.");
                var sheet = workbookPart.Workbook.Sheets.Elements<Sheet>().FirstOrDefault() ?? throw new Exception("Worksheet not found.");
                var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
                var worksheet = worksheetPart.Worksheet;
                var sheetData = worksheet.GetFirstChild<SheetData>() ?? throw new Exception("SheetData not found.");
                var rows = sheetData.Elements<Row>().ToList();
                if (rows.Count < 2)
                    throw new Exception("Worksheet does not contain a header row at row 2.");

                // Starts as the stored row count minus the two header rows. For example, 12 stored
                // rows give 10, and if 3 of them turn out blank the final count is 7.
                returnedValue.RowNumberAndColumnName.TotalDataCount = Math.Max(0, rows.Count - 2); // exclude two header rows

                var headerRow = rows[1]; // header row (row 2)
                var headers = new List<string>();
                // The indexed overload of Select passes each cell's stored position as the
                // fallback, so the maximum is taken over real column indexes: header cells A2, B2
                // and E2 give 4. An empty header row gives -1, and the loop below then adds
                // nothing.
                int lastHeaderIndex = headerRow.Elements<Cell>().Select(GetColumnIndexFromCell).DefaultIfEmpty(-1).Max();
                // Every column from 0 to the last is filled, with empty strings for cells that are
                // not stored. Each header's list position therefore equals its column index, so
                // IndexOf below gives a usable column index even when the header row has gaps.
                for (int i = 0; i <= lastHeaderIndex; i++)
                {
                    var cell = GetCellByColumnIndex(headerRow, i);
                    string cellValue = GetCellValue(doc, cell)?.Trim();
                    headers.Add(cellValue);
                }

                // Map mapped property names to column indexes
                var extractorIndexes = new Dictionary<string, int>();
                foreach (var kv in mapping)
                {
                    string displayHeader = kv.Value; // name in Excel
                    // Sheet texts are trimmed but the mapping value is not, and the comparison is
                    // exact and case-sensitive. A mapping value with a trailing space never
                    // matches.
                    int index = headers.IndexOf(displayHeader);
                    if (index >= 0)
                        extractorIndexes[kv.Key] = index;
                }

                // Maps each mapped property of T to its type. Every mapping key whose header is
                // found in the sheet must name a public property of T; otherwise the
                // properties[property] lookup in the validation loop throws KeyNotFoundException.
                var properties = typeof(T).GetProperties().Where(p => mapping.ContainsKey(p.Name)).ToDictionary(p => p.Name, p => p.PropertyType);
                // Holds every property of T marked Required, mapped or not. Only those in
                // extractorIndexes are checked, and for them an empty trimmed cell fails
                // validation.
                var PropertiesNotAllowedEmpty = typeof(T).GetProperties().Where(p => p.GetCustomAttributes(typeof(RequiredAttribute), false).Any()).Select(p => p.Name).ToList();

                // Prevent duplicates
                Dictionary<string, int> existingData = new Dictionary<string, int>();

                // --- Data rows (iterate from row 3 down) ---
                for (int i = 2; i < rows.Count; i++)
                {
                    var row = rows[i];
                    Dictionary<string, string> rowData = new Dictionary<string, string>();
                    // Starts true and is cleared at the first non-blank mapped cell. If no mapped
                    // header was found, the loop has nothing to read and every data row counts as
                    // blank.
                    bool isEmpty = true;

                    // First detect empty row
                    foreach (var property in extractorIndexes.Keys)
                    {
                        int columnIndex = extractorIndexes[property];
                        var cell = GetCellByColumnIndex(row, columnIndex);
                        string value = GetCellValue(doc, cell)?.Trim() ?? string.Empty;

                        if (!string.IsNullOrEmpty(value))
                        {
                            isEmpty = false;
                            // The first non-blank value is enough to classify the row. The part of
                            // rowData filled so far is overwritten by the validation loop below.
                            break;
                        }

                        rowData[property] = value;
                    }

                    if (isEmpty)
                    {
                        // Blank rows are neither correct nor incorrect: they get no row number in
                        // either list and only lower TotalDataCount.
                        totalDataRemovedNumber++;
                        continue;
                    }

                    // --- Validate data ---
                    bool isCorrect = true;
                    // Holds the first failing column's message. Later invalid columns in the same
                    // row do not replace it, but a duplicate match below does.
                    string ErrorMassage = string.Empty;

                    foreach (var property in extractorIndexes.Keys)
                    {
                        int columnIndex = extractorIndexes[property];
                        var cell = GetCellByColumnIndex(row, columnIndex);
                        // Each cell is read a second time because the blank check stopped early
                        // and filled only part of rowData.
                        string value = GetCellValue(doc, cell)?.Trim() ?? string.Empty;

                        bool isRequired = PropertiesNotAllowedEmpty.Contains(property);
                        // Email format is enforced, on top of the type check, for any mapped
                        // property whose name contains email in any letter case; a property named
                        // ContactEmail qualifies.
                        bool isEmailProp = property.ToLower().Contains("email");
                        // The header text shown to the user in the error message.
                        string columnName = mapping[property];

                        // A value fails when it is required and empty, when an email property does
                        // not match the email pattern, or when it does not parse as the property's
                        // type. Types other than int, double, decimal, bool, DateTime and string
                        // fail for any non-empty value.
                        if (!IsValidDataType(value, properties[property], isRequired, isEmailProp))
                        {
                            isCorrect = false;
                            if (string.IsNullOrEmpty(ErrorMassage))
                            {
                                ErrorMassage = $"Invalid data entered in column: {columnName}";
                            }
                        }

                        // Invalid values are still stored, so incorrect rows come back with the
                        // text that was in the sheet.
                        rowData[property] = value;
                    }

                    // Unique key of the row for duplicate detection
                    string rowKey = string.Join("|", rowData.Values).ToLowerInvariant();
                    // The duplicate key joins the trimmed values with a bar and lowercases them,
                    // so rows that differ only in letter case or surrounding spaces count as
                    // duplicates; values ABC and 5 give abc|5. The row number is the 1-based
                    // position in the stored row list and equals the sheet row number only when no
                    // earlier row is missing from the sheet data. The lookup check and the row
                    // extractor read allRows[n - 1] with it, so they follow the same convention.
                    int currentRowNumber = i + 1; // Excel row number (1-based)

                    // --- Duplicate detection across the entire spreadsheet ---
                    if (existingData.TryGetValue(rowKey, out int originalRecordWithSimilarData))
                    {
                        // A duplicate is marked incorrect even when its values are valid, and its
                        // message replaces any invalid-column message. The first occurrence keeps
                        // the result it already had.
                        isCorrect = false;
                        ErrorMassage = $"Duplicate record detected with record number ({originalRecordWithSimilarData}).";
                    }
                    else
                    {
                        // existingData maps each lowercased key to the row number where it first
                        // appeared. First occurrences are recorded even when they failed
                        // validation, so a later copy of an invalid row is reported as its
                        // duplicate.
                        existingData[rowKey] = currentRowNumber; // store row number instead of true
                    }

                    // Store result
                    if (isCorrect)
                    {
                        // CorrectedData and correctedRowNumber grow in step, so entry k of one
                        // belongs to entry k of the other; the same holds for the incorrect lists.
                        returnedValue.CorrectedData.Add(rowData);
                        correctedRowNumber.Add(currentRowNumber);
                    }
                    else
                    {
                        returnedValue.InCorrectedData.Add(rowData);
                        inCorrectedRowNumber.Add(currentRowNumber);
                        incorectedRecordWithError[currentRowNumber] = ErrorMassage;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the whole exception, including the stack trace, then rethrows. The summary
                // fields below are filled only when no exception occurred.
                Console.WriteLine("Error processing Excel file: " + ex);
                throw;
            }
            // Removes blank rows from the count taken before the loop, so TotalDataCount equals
            // the number of correct plus incorrect rows.
            returnedValue.RowNumberAndColumnName.TotalDataCount -= totalDataRemovedNumber;
            returnedValue.RowNumberAndColumnName.CorrectedRowsNumber = correctedRowNumber;
            returnedValue.RowNumberAndColumnName.InCorrectedRowsNumber = inCorrectedRowNumber;
            returnedValue.RowNumberAndColumnName.SelectedColumnNameAndProperties = mapping;
            returnedValue.RowNumberAndColumnName.FileLocation = filePath;
            returnedValue.RowNumberAndColumnName.IncorectedRecordWithError = incorectedRecordWithError;
            return returnedValue;
        }

        /// <summary>
        /// Single-header counterpart of GetTheDataAfterValidationExtended: headers come from the
        /// first stored row and data starts at the second, so row numbers are again 1-based
        /// positions in the stored row list. The blank, type, required, email and duplicate checks
        /// work the same way. A sheet holding only a header row is rejected, and the duplicate key
        /// is lowercased with the current culture instead of the invariant one.
        /// </summary>
        public static FieldsForValidationToDataTypeDTO GetTheDataAfterValidation<T>(
           string filePath,
           Dictionary<string, string> mapping)
        {
            FieldsForValidationToDataTypeDTO returnedValue = new FieldsForValidationToDataTypeDTO();

            if (!File.Exists(filePath))
                throw new FileNotFoundException("Excel file not found at: " + filePath);

            returnedValue.HeadingsName = mapping.Keys.ToList();
            List<int> correctedRowNumber = new List<int>();
            List<int> inCorrectedRowNumber = new List<int>();
            Dictionary<int,string> incorectedRecordWithError=new Dictionary<int,string>();
            int totalDataRemovedNumber = 0;
            try
            {
                using var doc = SpreadsheetDocument.Open(filePath, false);

                var workbookPart = doc.WorkbookPart;
                var sheet = workbookPart.Workbook.Sheets.Elements<Sheet>().FirstOrDefault();
                if (sheet == null) throw new Exception("Worksheet not found.");

                var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
                var worksheet = worksheetPart.Worksheet;
                var sheetData = worksheet.GetFirstChild<SheetData>();

                var rows = sheetData.Elements<Row>().ToList();
                if (rows.Count == 0) throw new Exception("Worksheet contains no rows.");
                // A header-only sheet is treated as an error rather than an empty result, and the
                // message reaches the caller through the rethrow below.
                if (rows.Count == 1) throw new Exception("Wroksheet contains no rows but the header.");

                // Starts as every row after the header; for example, 6 stored rows give 5, and the
                // blank rows found later are taken off.
                returnedValue.RowNumberAndColumnName.TotalDataCount = rows.Count - 1;
                var headerRow = rows[0];
                var headers = new List<string>();
                int lastHeaderIndex = headerRow.Elements<Cell>().Select(GetColumnIndexFromCell).DefaultIfEmpty(-1).Max();
                for (int i = 0; i <= lastHeaderIndex; i++)
                {
                    var cell = GetCellByColumnIndex(headerRow, i);
                    // As in the Extended variant, header cells that are not stored become empty
                    // strings, so list positions equal column indexes.
                    headers.Add(GetCellValue(doc, cell).Trim());
                }

                // Map mapped property names to column indexes
                var extractorIndexes = new Dictionary<string, int>();
                foreach (var kv in mapping)
                {
                    string displayHeader = kv.Value; // name in Excel
                    int index = headers.IndexOf(displayHeader);
                    if (index >= 0)
                        extractorIndexes[kv.Key] = index;
                }
                // As in the Extended variant, a mapping key whose header is found must be a
                // property of T, or the type lookup in the validation loop throws.
                var properties = typeof(T).GetProperties().Where(p => mapping.ContainsKey(p.Name)).ToDictionary(p => p.Name, p => p.PropertyType);
                var PropertiesNotAllowedEmpty = typeof(T).GetProperties().Where(p => p.GetCustomAttributes(typeof(RequiredAttribute), false).Any()).Select(p => p.Name).ToList();

                // Prevent duplicates
                Dictionary<string, int>existingData=new Dictionary<string, int>();
                // --- Data rows ---
                for (int i = 1; i < rows.Count; i++)
                {
                    var row = rows[i];
                    Dictionary<string, string> rowData = new Dictionary<string, string>();
                    // Cleared at the first non-blank mapped cell; when no header matched, every
                    // row counts as blank.
                    bool isEmpty=true;
                    // First detect empty row
                    foreach (var property in extractorIndexes.Keys)
                    {
                        int columnIndex = extractorIndexes[property];
                        var cell = GetCellByColumnIndex(row, columnIndex);
                        string value = GetCellValue(doc, cell)?.Trim() ?? string.Empty;

                        if (!string.IsNullOrEmpty(value))
                        {
                            isEmpty = false;
                            break;
                        }

                        rowData[property] = value;
                    }
                    // Blank rows get no row number and only reduce TotalDataCount.
                    if (isEmpty)
                    {
                        totalDataRemovedNumber++;
                        continue;
                    }
                    
                    // --- Validate data ---
                    bool isCorrect = true;
                    string ErrorMassage = string.Empty;

                    foreach (var property in extractorIndexes.Keys)
                    {
                        int columnIndex = extractorIndexes[property];
                        var cell = GetCellByColumnIndex(row, columnIndex);
                        string value = GetCellValue(doc, cell)?.Trim() ?? string.Empty;

                        bool isRequired = PropertiesNotAllowedEmpty.Contains(property);
                        bool isEmailProp = property.ToLower().Contains("email");
                        // Gives the same value as mapping[property], found by a linear scan over
                        // the mapping pairs.
                        string columnName = mapping.FirstOrDefault(pair => pair.Key == property).Value;

                        if (!IsValidDataType(value, properties[property], isRequired, isEmailProp))
                        {
                            isCorrect = false;
                            if (string.IsNullOrEmpty(ErrorMassage))
                            {
                                ErrorMassage = $"Invalid data entered in column: {columnName}";
                            }
                        }

                        rowData[property] = value;
                    }

                    // Unique key of the row for duplicate detection
                    string rowKey = string.Join("|", rowData.Values).ToLower();

                    // --- Duplicate detection across the entire spreadsheet ---
                    if (existingData.TryGetValue(rowKey, out int originalRecordWithSimilarData))
                    {
                        isCorrect = false;
                        ErrorMassage= $"Duplicate record detected with record number ({originalRecordWithSimilarData}).";
                    }
                    else
                    {
                        // i + 1 is the 1-based position of this row in the stored row list. Every
                        // first occurrence is recorded, whether it was valid or not.
                        existingData[rowKey] = 1+i; // store row number instead of true
                    }
                    // Store result
                    if (isCorrect)
                    {
                        returnedValue.CorrectedData.Add(rowData);
                        correctedRowNumber.Add(i + 1);
                    }
                    else
                    {
                        returnedValue.InCorrectedData.Add(rowData);
                        inCorrectedRowNumber.Add(i + 1);
                        // Add never meets an existing key here, because each pass uses a different
                        // i.
                        incorectedRecordWithError.Add(i+1,ErrorMassage);
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text is logged before the rethrow; the result fields below
                // are only filled on success.
                Console.WriteLine("Error processing Excel file: " + ex.ToString());
                throw;
            }
            // Leaves TotalDataCount equal to the number of correct plus incorrect rows.
            returnedValue.RowNumberAndColumnName.TotalDataCount -= totalDataRemovedNumber;
            returnedValue.RowNumberAndColumnName.CorrectedRowsNumber = correctedRowNumber;
            returnedValue.RowNumberAndColumnName.InCorrectedRowsNumber = inCorrectedRowNumber;
            returnedValue.RowNumberAndColumnName.SelectedColumnNameAndProperties = mapping;
            returnedValue.RowNumberAndColumnName.FileLocation = filePath;
            returnedValue.RowNumberAndColumnName.IncorectedRecordWithError = incorectedRecordWithError;
            return returnedValue;
        }

        /// <summary>
        /// Checks the correct rows of a two-header service sheet against lists of allowed values.
        /// For each given row number it reads the mapped columns whose property names also exist on
        /// the service dropdown type, and looks each value up in the matching list, ignoring case.
        /// The result maps a row number to the first lookup error found in that row; rows with no
        /// error have no entry.
        /// </summary>
        public static Dictionary<int, string> CheckTheSimpleDataExistance(ServicePriceLIstTemplateDropDownData qualifierList,List<int>correctedRowNumbers,string filePath,Dictionary<string ,string>mappings)
        {
            Dictionary<int,string>errors= new Dictionary<int,string>();

            if (!File.Exists(filePath))
                throw new FileNotFoundException("Excel file not found: " + filePath);

            // Lowercased names of the dropdown type's public properties, used to pick which
            // mapping entries are lookup columns.
            var propertyNames = typeof(ServicePriceLIstTemplateDropDownData).GetProperties().Select(x=> x.Name.ToLower()).ToList();

            var simpleDataProperties = new Dictionary<string,string>();
            foreach (var pair in mappings)
            {
                // This name filter ignores case, but the switch below compares names exactly. A
                // mapping key that differs from a case label only in letter case is selected here
                // but never checked.
                if (propertyNames.Contains(pair.Key.ToLower()))
                {
                    simpleDataProperties.Add(pair.Key, pair.Value);
                }
            }

            try
            {
                using var doc = SpreadsheetDocument.Open(filePath, false);

                var workbookPart = doc.WorkbookPart;
                var sheet = workbookPart.Workbook.Sheets.Elements<Sheet>().FirstOrDefault();
                if (sheet == null)
                    throw new Exception("Excel sheet not found.");

                var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
                var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();

                var allRows = sheetData.Elements<Row>().ToList();
                if (allRows.Count == 0)
                    throw new Exception("Worksheet contains no rows.");

                // Header Columns
                var headerRow = allRows[1];
                // Header texts come from the second stored row, trimmed and in stored-cell order.
                // A text's position is used as its column index, which holds when the header row
                // stores a cell for every column up to it.
                var headers = new List<string>();

                foreach (Cell cell in headerRow.Elements<Cell>())
                {
                    headers.Add(GetCellValue(doc, cell).Trim());
                }

                //Indexing
                var indexFromColumnName = new Dictionary<string, int>();
                foreach (var kv in simpleDataProperties)
                {
                    // Lookup columns whose header is missing from the sheet are skipped, and their
                    // property is never checked.
                    int index = headers.IndexOf(kv.Value);
                    if (index >= 0)
                        indexFromColumnName[kv.Key] = index;
                }


                //Loop through the corrected data
                foreach (var rowIndex in correctedRowNumbers)
                {
                    // Row numbers are the 1-based positions produced by validation, so row n is
                    // allRows[n - 1]. Numbers past the last stored row are skipped without an
                    // error.
                    if (rowIndex - 1 < allRows.Count) 
                    {
                        var currentRow = allRows[rowIndex-1];
                        // Declared inside the row loop, so an error from one row never carries
                        // into the next.
                        string error=null;
                        foreach (var pair in simpleDataProperties)
                        {
                            var dtoProp = pair.Key;

                            if (indexFromColumnName.ContainsKey(dtoProp))
                            {
                                int colIndex = indexFromColumnName[dtoProp];
                                var cell = GetCellByColumnIndex(currentRow, colIndex);

                                // Values are trimmed before the lookup, and the lists are compared
                                // with OrdinalIgnoreCase, so a cell reading abc with surrounding
                                // spaces matches an allowed value ABC.
                                string cellValue = GetCellValue(doc, cell).Trim();
                                // Header text for the message, found by a case-insensitive scan of
                                // the full mapping.
                                var columnName=mappings.FirstOrDefault(p=> p.Key.Equals(dtoProp, StringComparison.OrdinalIgnoreCase)).Value;

                                switch (dtoProp)
                                {
                                    case "BillingGroup":
                                        // There is no empty check here: an empty BillingGroup cell
                                        // fails unless the allowed list holds an empty string.
                                        if (!qualifierList.BillingGroup.Values.Contains(cellValue.Trim(), StringComparer.OrdinalIgnoreCase))
                                        {
                                            // GetErrorMassage builds the text from the header and
                                            // the value: header Billing Group and value ABC give
                                            // There is no Billing Group with name: ABC.
                                            error = GetErrorMassage(columnName, cellValue.Trim());
                                        }
                                        break;
                                    case "ProductCode":
                                        // ProductCode must also match its list even when the cell
                                        // is empty.
                                        if (!qualifierList.ProductCode.Values.Contains(cellValue.Trim(), StringComparer.OrdinalIgnoreCase))
                                        {
                                            error = GetErrorMassage(columnName, cellValue.Trim());
                                        }
                                        break;
                                    case "AccomodationClass":
                                        // This case and the ones after it are optional lookups: an
                                        // empty cell passes, and only a non-empty value has to
                                        // appear in the list.
                                        if (!string.IsNullOrEmpty(cellValue))
                                        {
                                            if (!qualifierList.AccomodationClass.Values.Contains(cellValue.Trim(), StringComparer.OrdinalIgnoreCase))
                                            {
                                                error = GetErrorMassage(columnName, cellValue.Trim());
                                            }
                                        }
                                        
                                        break;

                                    case "SupervisoryLevel":
                                        if (!string.IsNullOrEmpty(cellValue))
                                        {
                                            if (!qualifierList.SupervisoryLevel.Values.Contains(cellValue.Trim(), StringComparer.OrdinalIgnoreCase))
                                            {
                                                error = GetErrorMassage(columnName, cellValue.Trim());
                                            }
                                        }
                                        break;

                                    case "Specialties":
                                        if (!string.IsNullOrEmpty(cellValue))
                                        {
                                            if (!qualifierList.Specialties.Values.Contains(cellValue.Trim(), StringComparer.OrdinalIgnoreCase))
                                            {
                                                error = GetErrorMassage(columnName, cellValue.Trim());
                                            }
                                        }
                                        break;

                                    case "EpisodeType":
                                        if (!string.IsNullOrEmpty(cellValue))
                                        {
                                            if (!qualifierList.EpisodeType.Values.Contains(cellValue.Trim(), StringComparer.OrdinalIgnoreCase))
                                            {
                                                error = GetErrorMassage(columnName, cellValue.Trim());
                                            }
                                        }
                                        break;

                                    case "OperationClassification":
                                        if (!string.IsNullOrEmpty(cellValue))
                                        {
                                            if (!qualifierList.OperationClassification.Values.Contains(cellValue.Trim(), StringComparer.OrdinalIgnoreCase))
                                            {
                                                error = GetErrorMassage(columnName, cellValue.Trim());
                                            }
                                        }
                                        break;

                                    case "Day":
                                        if (!string.IsNullOrEmpty(cellValue))
                                        {
                                            if (!qualifierList.Day.Values.Contains(cellValue.Trim(), StringComparer.OrdinalIgnoreCase))
                                            {
                                                error = GetErrorMassage(columnName, cellValue.Trim());
                                            }
                                        }
                                        break;
                                    case "Time":
                                        if (!string.IsNullOrEmpty(cellValue))
                                        {
                                            if (!qualifierList.Time.Values.Contains(cellValue.Trim(), StringComparer.OrdinalIgnoreCase))
                                            {
                                                error = GetErrorMassage(columnName, cellValue.Trim());
                                            }
                                        }
                                        break;

                                    case "Device":
                                        if (!string.IsNullOrEmpty(cellValue))
                                        {
                                            if (!qualifierList.Device.Values.Contains(cellValue.Trim(), StringComparer.OrdinalIgnoreCase))
                                            {
                                                error = GetErrorMassage(columnName, cellValue.Trim());
                                            }
                                        }
                                        break;
                                    case "Nationality":
                                        if (!string.IsNullOrEmpty(cellValue))
                                        {
                                            if (!qualifierList.Nationality.Values.Contains(cellValue.Trim(), StringComparer.OrdinalIgnoreCase))
                                            {
                                                error = GetErrorMassage(columnName, cellValue.Trim());
                                            }
                                        }
                                        break;

                                    case "Location":
                                        if (!string.IsNullOrEmpty(cellValue))
                                        {
                                            if (!qualifierList.Location.Values.Contains(cellValue.Trim(), StringComparer.OrdinalIgnoreCase))
                                            {
                                                error = GetErrorMassage(columnName, cellValue.Trim());
                                            }
                                        }
                                        break;
                                    // Physician errors carry an extra sentence after the standard
                                    // text: column Physician and value X give There is no
                                    // Physician with name: X You should add physician code not
                                    // name.
                                    case "Physician":
                                        if (!string.IsNullOrEmpty(cellValue))
                                        {
                                            if (!qualifierList.Physician.Values.Contains(cellValue.Trim(), StringComparer.OrdinalIgnoreCase))
                                            {
                                                error = GetErrorMassage(columnName, cellValue.Trim())+" You should add physician code not name";
                                            }
                                        }
                                        break;
                                }

                                // Only the first failing lookup in a row is reported, because the
                                // break leaves the property loop as soon as an error is set.
                                if (error!=null)
                                {
                                    // Assigning through the indexer lets a row number that appears
                                    // twice in correctedRowNumbers overwrite the earlier message
                                    // instead of throwing.
                                    errors[rowIndex] = error;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the full exception and rethrows, so the errors collected so far are not
                // returned.
                Console.WriteLine("Error processing Excel file: " + ex.ToString());
                throw;
            }

            return errors;
        }

        /// <summary>
        /// Item counterpart of the service lookup check, for a single-header layout: headers come
        /// from the first stored row, and there are four lookups. BillingGroup, ProductCode,
        /// SalesUOM and PricingType must all match, so an empty cell in any found column is an
        /// error unless its list holds an empty string.
        /// </summary>
        public static Dictionary<int, string> CheckTheSimpleDataExistance(ItemPriceLIstTemplateDropDownData qualifierList, List<int> correctedRowNumbers, string filePath, Dictionary<string, string> mappings)
        {
            Dictionary<int, string> errors = new Dictionary<int, string>();

            if (!File.Exists(filePath))
                throw new FileNotFoundException("Excel file not found: " + filePath);

            var propertyNames = typeof(ItemPriceLIstTemplateDropDownData).GetProperties().Select(x => x.Name.ToLower()).ToList();

            var simpleDataProperties = new Dictionary<string, string>();
            foreach (var pair in mappings)
            {
                if (propertyNames.Contains(pair.Key.ToLower()))
                {
                    simpleDataProperties.Add(pair.Key, pair.Value);
                }
            }

            try
            {
                using var doc = SpreadsheetDocument.Open(filePath, false);

                var workbookPart = doc.WorkbookPart;
                var sheet = workbookPart.Workbook.Sheets.Elements<Sheet>().FirstOrDefault();
                if (sheet == null)
                    throw new Exception("Excel sheet not found.");

                var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
                var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();

                var allRows = sheetData.Elements<Row>().ToList();
                if (allRows.Count == 0)
                    throw new Exception("Worksheet contains no rows.");

                // Header Columns
                var headerRow = allRows[0];
                // Headers come from the first stored row here, where the service variant reads the
                // second; list positions again serve as column indexes.
                var headers = new List<string>();

                foreach (Cell cell in headerRow.Elements<Cell>())
                {
                    headers.Add(GetCellValue(doc, cell).Trim());
                }

                //Indexing
                var indexFromColumnName = new Dictionary<string, int>();
                foreach (var kv in simpleDataProperties)
                {
                    int index = headers.IndexOf(kv.Value);
                    if (index >= 0)
                        indexFromColumnName[kv.Key] = index;
                }


                //Loop through the corrected data
                foreach (var rowIndex in correctedRowNumbers)
                {
                    // Same positional convention as the service variant: row n is allRows[n - 1],
                    // and numbers past the end are skipped.
                    if (rowIndex - 1 < allRows.Count)
                    {
                        var currentRow = allRows[rowIndex-1];
                        string error = null;
                        foreach (var pair in simpleDataProperties)
                        {
                            var dtoProp = pair.Key;

                            if (indexFromColumnName.ContainsKey(dtoProp))
                            {
                                int colIndex = indexFromColumnName[dtoProp];
                                var cell = GetCellByColumnIndex(currentRow, colIndex);

                                string cellValue = GetCellValue(doc, cell).Trim();
                                var columnName = mappings.FirstOrDefault(p => p.Key.Equals(dtoProp, StringComparison.OrdinalIgnoreCase)).Value;

                                switch (dtoProp)
                                {
                                    case "BillingGroup":
                                        if (!qualifierList.BillingGroup.Values.Contains(cellValue.Trim(), StringComparer.OrdinalIgnoreCase))
                                        {
                                            // cellValue is already trimmed, so the message shows
                                            // the same text that was looked up.
                                            error = GetErrorMassage(columnName, cellValue);
                                        }
                                        break;
                                    case "ProductCode":
                                        if (!qualifierList.ProductCode.Values.Contains(cellValue.Trim(), StringComparer.OrdinalIgnoreCase))
                                        {
                                            error = GetErrorMassage(columnName, cellValue);
                                        }
                                        break;
                                    case "SalesUOM":
                                        if (!qualifierList.SalesUOM.Values.Contains(cellValue.Trim(), StringComparer.OrdinalIgnoreCase))
                                        {
                                            error = GetErrorMassage(columnName, cellValue);
                                        }
                                        break;
                                    case "PricingType":
                                        // PricingType is compared without another Trim, which
                                        // changes nothing because cellValue was trimmed when it
                                        // was read.
                                        if (!qualifierList.PricingType.Values.Contains(cellValue, StringComparer.OrdinalIgnoreCase))
                                        {
                                            error = GetErrorMassage(columnName, cellValue);
                                        }
                                        break;
                                }

                                // The first failing lookup ends the checks for this row.
                                if (error!=null)
                                {
                                    errors[rowIndex] = error;
                                    break;
                                }
                                
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error processing Excel file: " + ex.ToString());
                throw;
            }

            return errors;
        }

        /// <summary>
        /// Extracts multi-row data from Excel file and returns as a List of Dictionaries with exact field names.
        /// </summary>
        /// <param name="filePath">Path to Excel file</param>
        /// <param name="mappingsProperty">Mapping of DTO property names to Excel headers</param>
        /// <returns>List of Dictionaries containing exact field names for the requested rows</returns>
        public static List<Dictionary<string, string>> GetTheListOfRequiredDataFromTheFileExtended(
            string filePath,
            Dictionary<string, string> mappingsProperty,
            List<int> requiredRows)
        {
            if (!File.Exists(filePath))
                throw new FileNotFoundException("Excel file not found at: " + filePath);

            // Rows come back in the order of requiredRows, not sheet order, and a number repeated
            // in that list gives repeated dictionaries.
            var mappableData = new List<Dictionary<string, string>>();

            using (var document = SpreadsheetDocument.Open(filePath, false))
            {
                var workbookPart = document.WorkbookPart;
                var sheet = workbookPart.Workbook.Sheets.Elements<Sheet>().FirstOrDefault();
                if (sheet == null) throw new Exception("Worksheet not found.");

                var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
                var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();
                if (sheetData == null) throw new Exception("Sheet data not found.");

                var allRows = sheetData.Elements<Row>().ToList();
                if (!allRows.Any())
                    throw new Exception("Worksheet contains no rows.");

                // --- Extract header row (second row, since first is description) ---
                var headerRow = allRows[1];
                // Second stored row, trimmed; as in the lookup checks, list position doubles as
                // column index.
                var headers = new List<string>();

                foreach (var cell in headerRow.Elements<Cell>())
                {
                    headers.Add(GetCellValue(document, cell).Trim());
                }

                // --- Map Excel headers to DTO properties ---
                var excelColumnIndexMap = new Dictionary<string, int>();
                foreach (var mapping in mappingsProperty)
                {
                    // A mapping whose header is absent leaves that property out of every returned
                    // dictionary, so GetTheListOfMappableDataType never sets it.
                    int columnIndex = headers.IndexOf(mapping.Value); // mapping.Value = Excel header
                    if (columnIndex >= 0)
                    {
                        excelColumnIndexMap[mapping.Key] = columnIndex; // mapping.Key = DTO property
                    }
                }

                // --- Extract data rows for all required rows ---
                foreach (var recordNumber in requiredRows)
                {
                    int rowIndex = recordNumber - 1; // Excel 1-based → Collection 0-based

                    // Numbers below 1 or past the stored rows are dropped without an error, so the
                    // output can be shorter than requiredRows.
                    if (rowIndex >= 0 && rowIndex < allRows.Count)
                    {
                        // Positions are not offset past the headers, so numbers 1 and 2 return the
                        // top row and the header row themselves.
                        var row = allRows[rowIndex];
                        var rowData = new Dictionary<string, string>();

                        // Extract all mapped column values using DTO property names
                        foreach (var mapping in excelColumnIndexMap)
                        {
                            var cell = GetCellByColumnIndex(row, mapping.Value);
                            string cellValue = GetCellValue(document, cell).Trim();

                            // Store with DTO property name as key
                            rowData[mapping.Key] = cellValue;
                        }

                        // RowNumber carries the requested number. GetTheListOfMappableDataType
                        // uses it to fill a RowNumber member, and the data error writers use it to
                        // look up each row's error. It replaces any mapped column also keyed
                        // RowNumber.
                        rowData["RowNumber"] = recordNumber.ToString();
                        mappableData.Add(rowData);
                    }
                }
            }

            return mappableData;
        }

        /// <summary>
        /// Extracts multi-row data from Excel file and returns as a List of Dictionaries with exact field names.
        /// </summary>
        /// <param name="filePath">Path to Excel file</param>
        /// <param name="mappingsProperty">Mapping of DTO property names to Excel headers</param>
        /// <returns>List of Dictionaries containing exact field names for the requested rows</returns>
        public static List<Dictionary<string, string>> GetTheListOfRequiredDataFromTheFile(
            string filePath,
            Dictionary<string, string> mappingsProperty,
            List<int> requiredRows)
        {
            if (!File.Exists(filePath))
                throw new FileNotFoundException("Excel file not found at: " + filePath);

            var mappableData = new List<Dictionary<string, string>>();

            using (var document = SpreadsheetDocument.Open(filePath, false))
            {
                var workbookPart = document.WorkbookPart;
                var sheet = workbookPart.Workbook.Sheets.Elements<Sheet>().FirstOrDefault();
                if (sheet == null) throw new Exception("Worksheet not found.");

                var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
                var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();
                if (sheetData == null) throw new Exception("Sheet data not found.");

                var allRows = sheetData.Elements<Row>().ToList();
                if (!allRows.Any())
                    throw new Exception("Worksheet contains no rows.");

                // --- Extract header row (first row) ---
                var headerRow = allRows[0];
                // Reads the first stored row as the header; otherwise this matches the Extended
                // variant.
                var headers = new List<string>();

                foreach (var cell in headerRow.Elements<Cell>())
                {
                    headers.Add(GetCellValue(document, cell).Trim());
                }

                // --- Map Excel headers to DTO properties ---
                var excelColumnIndexMap = new Dictionary<string, int>();
                foreach (var mapping in mappingsProperty)
                {
                    int columnIndex = headers.IndexOf(mapping.Value); // mapping.Value = Excel header
                    if (columnIndex >= 0)
                    {
                        excelColumnIndexMap[mapping.Key] = columnIndex; // mapping.Key = DTO property
                    }
                }

                // --- Extract data rows for all required rows ---
                foreach (var recordNumber in requiredRows)
                {
                    // A requested number of 1 returns the header row itself, because position 0 is
                    // the header in this layout.
                    int rowIndex = recordNumber-1; // Excel 1-based → Collection 0-based

                    if (rowIndex >= 0 && rowIndex < allRows.Count)
                    {
                        var row = allRows[rowIndex];
                        var rowData = new Dictionary<string, string>();

                        // Extract all mapped column values using DTO property names
                        foreach (var mapping in excelColumnIndexMap)
                        {
                            var cell = GetCellByColumnIndex(row, mapping.Value);
                            string cellValue = GetCellValue(document, cell).Trim();

                            // Store with DTO property name as key
                            rowData[mapping.Key] = cellValue;
                        }

                        rowData["RowNumber"] = recordNumber.ToString();
                        mappableData.Add(rowData);
                    }
                }
            }

            return mappableData;
        }

        /// <summary>
        /// Maps a List of Dictionaries with exact data to a List of DTO objects using reflection.
        /// </summary>
        /// <typeparam name="T">DTO type (ReceivedServiceDto, ReceivedSampleDto, etc.)</typeparam>
        /// <param name="data">List of Dictionaries with exact field names</param>
        /// <returns>List of mapped DTO objects</returns>
        public static List<T> GetTheListOfMappableDataType<T>(List<Dictionary<string, string>> data) where T : class, new()
        {
            // Each input dictionary produces one T, even when none of its keys match a property,
            // so the output always has as many objects as the input.
            var dtoList = new List<T>();

            foreach (var row in data)
            {
                var dtoInstance = new T();
                var dtoType = typeof(T);

                // RowNumber field info
                var rowNumberField = dtoType.GetField("RowNumber");
                // A public field named RowNumber of type int or int? can take the row number. It
                // is only used when no writable property of that name exists.
                var hasRowNumberField = rowNumberField != null &&
                    (rowNumberField.FieldType == typeof(int) || rowNumberField.FieldType == typeof(int?));

                foreach (var kvp in row)
                {
                    // Find the property by exact name
                    var prop = dtoType.GetProperty(kvp.Key);

                    // A trimmed copy for the numeric branches. The date branch trims kvp.Value
                    // itself, and the fallback branch uses the untrimmed text.
                    var cellValue = kvp.Value?.Trim();

                    // GetProperty matches only public properties, by exact name. Keys with no such
                    // property, or with a read-only one, are ignored, apart from RowNumber below.
                    if (prop != null && prop.CanWrite)
                    {
                        try
                        {
                            object valueToSet = null;

                            // DateTime and DateTime? accept only day/month/four-digit-year text
                            // with one or two digits for day and month. A blank cell leaves
                            // valueToSet null.
                            if (prop.PropertyType == typeof(DateTime) || prop.PropertyType == typeof(DateTime?))
                            {
                                if (!string.IsNullOrWhiteSpace(kvp.Value))
                                {
                                    // Try to parse strict date format first
                                    if (DateTime.TryParseExact(kvp.Value.Trim(),
                                                             new[] {
                                                                "dd/MM/yyyy",
                                                                "d/M/yyyy",
                                                                "d/MM/yyyy",
                                                                "dd/M/yyyy"
                                    },
                                                             CultureInfo.InvariantCulture,
                                                             DateTimeStyles.None,
                                                             out DateTime convertedDate))
                                    {
                                        valueToSet = convertedDate;
                                    }
                                    else
                                    {
                                        // Strict parsing failed
                                        throw new FormatException($"Invalid date format. Value: '{kvp.Value}'. Expected formats: dd/MM/yyyy");
                                    }
                                }
                            }
                            else if (prop.PropertyType == typeof(decimal) || prop.PropertyType == typeof(decimal?))
                            {
                                if (!string.IsNullOrWhiteSpace(cellValue))
                                {
                                    // Convert.ToDecimal with the invariant culture reads a dot as
                                    // decimal separator and allows comma group separators. The
                                    // value is rounded to 3 places with Math.Round's default
                                    // to-even rule, so 12.34567 becomes 12.346 and 2.0005 becomes
                                    // 2.000.
                                    valueToSet = Math.Round(Convert.ToDecimal(cellValue, CultureInfo.InvariantCulture),3);
                                }
                            }
                            else if (prop.PropertyType == typeof(double) || prop.PropertyType == typeof(double?))
                            {
                                if (!string.IsNullOrWhiteSpace(cellValue))
                                {
                                    valueToSet = Math.Round(Convert.ToDouble(cellValue, CultureInfo.InvariantCulture), 3);
                                }
                            }
                            else if (prop.PropertyType == typeof(float) || prop.PropertyType == typeof(float?))
                            {
                                if (!string.IsNullOrWhiteSpace(cellValue))
                                {
                                    // The float is widened to double for Math.Round and then cast
                                    // back, so the stored value is the float nearest to the
                                    // rounded number.
                                    valueToSet = (float)Math.Round(float.Parse(cellValue, CultureInfo.InvariantCulture), 3);
                                }
                            }
                            else if (prop.PropertyType == typeof(int) || prop.PropertyType == typeof(int?))
                            {
                                if (!string.IsNullOrWhiteSpace(cellValue))
                                {
                                    // int.Parse accepts only whole numbers, so a cell holding 5.0
                                    // throws a FormatException here.
                                    valueToSet = int.Parse(cellValue, CultureInfo.InvariantCulture);
                                }
                            }
                            else
                            {
                                // For reference types and other value types, use safe conversion
                                valueToSet = Convert.ChangeType(kvp.Value, prop.PropertyType);
                            }

                            // The fallback above converts to any other type, and a string property
                            // gets the untrimmed text unchanged. A blank numeric or date cell
                            // leaves valueToSet null, which stores null on a nullable property.
                            prop.SetValue(dtoInstance, valueToSet);
                        }
                        catch (Exception ex)
                        {
                            // Log which specific conversion failed
                            System.Console.WriteLine($"Error parsing The data To The object: {ex.Message}");
                            // Any conversion failure is logged and rethrown, so one bad cell
                            // aborts the whole list and no partial result is returned.
                            throw; // Rethrow to see the error
                        }
                    }
                    // Special case for RowNumber field
                    else if (hasRowNumberField &&
                           kvp.Key.Equals("RowNumber", StringComparison.OrdinalIgnoreCase) &&
                           !string.IsNullOrWhiteSpace(kvp.Value))
                    {
                        // Reached only when T has no writable RowNumber property. The key
                        // comparison ignores case, but the field lookup above does not, and this
                        // int.Parse uses the current culture.
                        rowNumberField.SetValue(dtoInstance, int.Parse(kvp.Value));
                    }
                }

                dtoList.Add(dtoInstance);
            }

            return dtoList;
        }

        /// <summary>
        /// Adds a column with error messages to an Excel file at their corresponding row positions.
        /// Creates a new file with the same name + "ErrorValidation" or "ErrorSaving" suffix.
        /// </summary>
        /// <param name="filePath">Original Excel file path</param>
        /// <param name="errors">Dictionary of row errors with keys as row numbers (1-based) and error messages</param>
        /// <param name="columnName">Column name to store the error messages</param>
        /// <returns>File name (without directory) of the newly created Excel file with errors</returns>
        public static async Task<string> AddErrorsToExcelFileAsync(string filePath,Dictionary<int,string>errors,string columnName,bool savingError=false)
        {
            // Runs the synchronous writer on a thread-pool thread through Task.Run and returns its
            // file name. savingError selects the ErrorSaving copy, which keeps every row, over the
            // ErrorValidation copy, which keeps only the header and the error rows.
            if (savingError)
            {
                return await Task.Run(()=> AddErrorsToExcelFileSaving(filePath, errors, columnName));
            }
            return await Task.Run(() => AddErrorsToExcelFile(filePath, errors, columnName));
        }

        /// <summary>
        /// Writes a new single-header workbook from row dictionaries plus an Error column, on a
        /// thread-pool thread. savingError selects the ErrorSaving file name over ErrorValidation,
        /// and only the file name is returned.
        /// </summary>
        public static async Task<string> AddNewErrorsToExcelFileAsync(string filePath,List<Dictionary<string, string>>data, Dictionary<int, string> errors,Dictionary<string,string> mapping,bool savingError=false)
        {
            if (savingError)
            {
                return await Task.Run(() => SaveDataWithSavedErrorsToExcelFile(filePath,data, errors,mapping));
            }
            return await Task.Run(() => SaveDataWithErrorsToExcelFile(filePath, data, errors, mapping));
        }

        /// <summary>
        /// Same dispatch for the two-header layout, which adds the Qualifier banner row above the
        /// headers.
        /// </summary>
        public static async Task<string>AddNewErrorsToExcelFileExtendedAsync(string filePath, List<Dictionary<string, string>> data, Dictionary<int, string> errors, Dictionary<string, string> mapping, bool savingError = false)
        {
            if (savingError)
                return await Task.Run(() => SaveDataWithSavedErrorsToExcelFileExtended(filePath, data, errors, mapping));

            return await Task.Run(() => SaveDataWithErrorsToExcelFileExtended(filePath, data, errors, mapping));
        }

        /// <summary>
        /// Builds a fresh workbook in the source's directory, named after the source with the
        /// suffix ErrorSaving. It holds a banner row, a header row, and one row per dictionary with
        /// that row's error message. The source must exist but is never read. Columns are the union
        /// of all dictionary keys plus Error, and headers show the mapped display names.
        /// </summary>
        public static string SaveDataWithSavedErrorsToExcelFileExtended(string originalFilePath, List<Dictionary<string, string>> data, Dictionary<int, string> errors, Dictionary<string, string> mapping)
        {
            if (!File.Exists(originalFilePath))
                throw new FileNotFoundException($"Excel file not found at: {originalFilePath}");

            string directory = Path.GetDirectoryName(originalFilePath);
            string fileNameWithoutExt = Path.GetFileNameWithoutExtension(originalFilePath);
            string outputFileName = $"{fileNameWithoutExt}ErrorSaving.xlsx";
            string outputPath = Path.Combine(directory, outputFileName);

            // The document is first created with an empty Sheet1, so the workbook, worksheet and
            // sheet list exist, and is then reopened below for editing.
            using (var document = SpreadsheetDocument.Create(outputPath, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();

                var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                worksheetPart.Worksheet = new Worksheet(new SheetData());

                var sheets = workbookPart.Workbook.AppendChild(new Sheets());
                sheets.Append(new Sheet()
                {
                    Id = workbookPart.GetIdOfPart(worksheetPart),
                    SheetId = 1,
                    Name = "Sheet1"
                });

                workbookPart.Workbook.Save();
            }

            using (var doc = SpreadsheetDocument.Open(outputPath, true))
            {
                var workbookPart = doc.WorkbookPart;
                var sheet = workbookPart.Workbook.Sheets.Elements<Sheet>().First();
                var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
                var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();

                sheetData.RemoveAllChildren<Row>();

                // A new workbook has no styles part, so one is added, and its stylesheet is set to
                // the fixed five-format sheet from CreateStylesheet.
                var stylePart = workbookPart.WorkbookStylesPart
                      ?? workbookPart.AddNewPart<WorkbookStylesPart>();

                stylePart.Stylesheet = CreateStylesheet();
                stylePart.Stylesheet.Save();
                // These numbers are positions in the CellFormats list of CreateStylesheet, not
                // fill ids; format 1 points at fill 2, the yellow one.
                uint defaultCellFormatIndex = 0;                 // normal
                uint yellowCellFormatIndex = 1;                  // yellow
                uint originalRowNumberCellFormatIndex = 2;       // green
                uint errorCellFormatIndex = 3;                  // red
                uint qualifierCellFormatIndex = 4;              // header

                // First row
                var topHeaderRow = new Row()
                {
                    RowIndex = 1
                };
                // Row 1 is a banner: columns A to J get empty default cells, and K to U get the
                // qualifier fill, with the word Qualifier only in K1.
                for (int i = 1; i <= 10; i++)
                {
                    string text = "";
                    topHeaderRow.AppendChild(CreateTextCell(i, 1, text, defaultCellFormatIndex));
                }
                for (int i = 11; i <= 21; i++)
                {
                    string text = (i == 11) ? "Qualifier" : "";
                    topHeaderRow.AppendChild(CreateTextCell(i, 1, text, qualifierCellFormatIndex));
                }
                sheetData.AppendChild(topHeaderRow);

                // The column set is the union of keys over all rows, so a key present in only some
                // rows still gets a column, with empty cells in the other rows. With no data rows,
                // only the Error column exists.
                var propertyNames = new HashSet<string>();
                foreach (var rowData in data)
                {
                    foreach (var key in rowData.Keys)
                    {
                        propertyNames.Add(key);
                    }
                }
                propertyNames.Add("Error");

                // One fixed list drives both the header and every data row, which keeps each value
                // under its header.
                var propertyList = propertyNames.ToList();

                // Header row
                var headerRow = new Row() { RowIndex = 2 };
                int columnIndex = 1;
                foreach (var name in propertyList)
                {
                    string headerText;
                    uint headerIndex = yellowCellFormatIndex;

                    // Error gets the red header. RowNumber gets the green one, labelled Original
                    // Row Number. Every other key gets yellow with its mapped display name, or the
                    // raw key when it is not in the mapping.
                    if (name == "Error")
                    {
                        headerText = "Error";
                        headerIndex = errorCellFormatIndex;
                    }
                    else if (name == "RowNumber")
                    {
                        headerText = "Original Row Number";
                        headerIndex = originalRowNumberCellFormatIndex;
                    }
                    else
                    {
                        headerText = mapping.ContainsKey(name) ? mapping[name] : name;
                    }

                    headerRow.AppendChild(CreateTextCell(columnIndex, 2, headerText, headerIndex));
                    columnIndex++;
                }
                sheetData.AppendChild(headerRow);

                //Sets the starting row position to 3
                int addedDataRowNumber = 3;
                foreach (var rowData in data)
                {
                    // Data rows are numbered from 3 in order of the data list. Their source row
                    // numbers appear in the Original Row Number column instead.
                    var formattedRow = new Row() { RowIndex = (uint)addedDataRowNumber };

                    columnIndex = 1;
                    foreach (var name in propertyList)
                    {
                        string cellValue = string.Empty;


                        if (name == "Error")
                        {
                            // Every dictionary must hold a RowNumber that parses as an int, as the
                            // row extractors provide; otherwise this line throws.
                            int originalRowNumber = int.Parse(rowData["RowNumber"]);
                            // A row without an entry in errors, or a null errors map, gets an
                            // empty Error cell.
                            if (errors != null && errors.ContainsKey(originalRowNumber))
                            {
                                cellValue = errors[originalRowNumber];
                            }
                        }
                        else if (rowData.ContainsKey(name))
                        {
                            cellValue = rowData[name];
                        }
                        // Data cells all use default format 0, so only the header row is coloured.
                        formattedRow.AppendChild(CreateTextCell(columnIndex, addedDataRowNumber, cellValue, defaultCellFormatIndex));
                        columnIndex++;
                    }
                    sheetData.AppendChild(formattedRow);
                    addedDataRowNumber++;
                }

                // Saving the worksheet part writes the rows; the stylesheet was saved on its own
                // above.
                worksheetPart.Worksheet.Save();
            }

            // Only the file name is returned; the caller has to combine it with the source
            // directory to reach the file.
            return outputFileName;            
        }

        /// <summary>
        /// Same layout as SaveDataWithSavedErrorsToExcelFileExtended: banner row, header row, then
        /// data from row 3. The file is written under the suffix ErrorValidation instead of
        /// ErrorSaving.
        /// </summary>
        public static string SaveDataWithErrorsToExcelFileExtended(string originalFilePath, List<Dictionary<string, string>> data, Dictionary<int, string> errors, Dictionary<string, string> mapping)
        {
            if (!File.Exists(originalFilePath))
                throw new FileNotFoundException($"Excel file not found at: {originalFilePath}");

            string directory = Path.GetDirectoryName(originalFilePath);
            string fileNameWithoutExt = Path.GetFileNameWithoutExtension(originalFilePath);
            string outputFileName = $"{fileNameWithoutExt}ErrorValidation.xlsx";
            string outputPath = Path.Combine(directory, outputFileName);

            using (var document = SpreadsheetDocument.Create(outputPath, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();

                var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                worksheetPart.Worksheet = new Worksheet(new SheetData());

                var sheets = workbookPart.Workbook.AppendChild(new Sheets());
                sheets.Append(new Sheet()
                {
                    Id = workbookPart.GetIdOfPart(worksheetPart),
                    SheetId = 1,
                    Name = "Sheet1"
                });

                workbookPart.Workbook.Save();
            }

            using (var doc = SpreadsheetDocument.Open(outputPath, true))
            {
                var workbookPart = doc.WorkbookPart;
                var sheet = workbookPart.Workbook.Sheets.Elements<Sheet>().First();
                var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
                var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();

                sheetData.RemoveAllChildren<Row>();

                var stylePart = workbookPart.WorkbookStylesPart
                    ?? workbookPart.AddNewPart<WorkbookStylesPart>();

                stylePart.Stylesheet = CreateStylesheet();
                stylePart.Stylesheet.Save();
                uint defaultCellFormatIndex = 0;                 // normal
                uint yellowCellFormatIndex = 1;                  // yellow
                uint originalRowNumberCellFormatIndex = 2;       // green
                uint errorCellFormatIndex = 3;                  // red
                uint qualifierCellFormatIndex = 4;              // header

                // First row
                var topHeaderRow = new Row()
                {
                    RowIndex = 1
                };
                for (int i = 1; i <= 10; i++)
                {
                    string text = "";
                    topHeaderRow.AppendChild(CreateTextCell(i, 1, text, defaultCellFormatIndex));
                }
                for (int i = 11; i <= 21; i++)
                {
                    string text = (i == 11) ? "Qualifier" : "";
                    topHeaderRow.AppendChild(CreateTextCell(i, 1, text, qualifierCellFormatIndex));
                }
                sheetData.AppendChild(topHeaderRow);

                var propertyNames = new HashSet<string>();
                foreach (var rowData in data)
                {
                    foreach (var key in rowData.Keys)
                    {
                        propertyNames.Add(key);
                    }
                }
                propertyNames.Add("Error");

                var propertyList = propertyNames.ToList();

                // Header row
                var headerRow = new Row() { RowIndex = 2 };
                int columnIndex = 1;
                foreach (var name in propertyList)
                {
                    string headerText;
                    uint headerIndex = yellowCellFormatIndex;

                    if (name == "Error")
                    {
                        headerText = "Error";
                        headerIndex = errorCellFormatIndex;
                    }
                    else if (name == "RowNumber")
                    {
                        headerText = "Original Row Number";
                        headerIndex = originalRowNumberCellFormatIndex;
                    }
                    else
                    {
                        headerText = mapping.ContainsKey(name) ? mapping[name] : name;
                    }

                    headerRow.AppendChild(CreateTextCell(columnIndex, 2, headerText, headerIndex));
                    columnIndex++;
                }
                sheetData.AppendChild(headerRow);

                //Sets the starting row position to 3
                int addedDataRowNumber = 3;
                foreach (var rowData in data)
                {
                    var formattedRow = new Row() { RowIndex = (uint)addedDataRowNumber };

                    columnIndex = 1;
                    foreach (var name in propertyList)
                    {
                        string cellValue = string.Empty;


                        if (name == "Error")
                        {
                            // As in the ErrorSaving variant, each dictionary needs a numeric
                            // RowNumber to find its error.
                            int originalRowNumber = int.Parse(rowData["RowNumber"]);
                            if (errors != null && errors.ContainsKey(originalRowNumber))
                            {
                                cellValue = errors[originalRowNumber];
                            }
                        }
                        else if (rowData.ContainsKey(name))
                        {
                            cellValue = rowData[name];
                        }
                        formattedRow.AppendChild(CreateTextCell(columnIndex, addedDataRowNumber, cellValue, defaultCellFormatIndex));
                        columnIndex++;
                    }
                    sheetData.AppendChild(formattedRow);
                    addedDataRowNumber++;
                }

                worksheetPart.Worksheet.Save();
            }

            return outputFileName;
        }

        // Helper method to create a cell with a specified style index
        private static Cell CreateTextCell(int columnIndex, int rowIndex, string text, uint styleIndex)
        {
            // Stores the text directly in the cell with the String data type, so the generated
            // workbooks need no shared string table. The reference is built from the 1-based
            // column and row numbers, so column 28 in row 3 gives AB3.
            var cell = new Cell()
            {
                CellReference = $"{ConvertToColumnLetter(columnIndex)}{rowIndex}",
                DataType = CellValues.String,
                StyleIndex = styleIndex,
                CellValue = new CellValue(text ?? string.Empty)
            };
            return cell;
        }

        // Creates a stylesheet with all formatting for the Excel document
        private static Stylesheet CreateStylesheet()
        {
            // Fill order matters because CellFormat entries refer to fills by index. The first two
            // fills are the None and Gray125 entries that spreadsheet applications reserve, so the
            // colours start at fill 2. The five CellFormat entries give the style indexes 0 to 4
            // used by the writers: default, yellow, green, red and the dark qualifier fill.
            return new Stylesheet(
                // Default font (normal)
                new Fonts(
                    new Font()
                ),

                // Fills: two defaults + yellow, green, red and qualifier
                new Fills(
                    new Fill(new PatternFill() { PatternType = PatternValues.None }), // Index 0 - Default
                    new Fill(new PatternFill() { PatternType = PatternValues.Gray125 }), // Index 1 - Default
                    CreateFill("FFFF00"),      // Index 2 - Yellow
                    CreateFill("92D050"),      // Index 3 - Green
                    CreateFill("FF0000"),      // Index 4 - Red
                    CreateFill("44546a")       // Index 5 - Qualifier
                ),

                // Borders (default)
                new Borders(
                    new Border()                 // Default border
                ),

                // Cell formats
                new CellFormats(
                    new CellFormat() { FillId = 0, ApplyFill = true },  // Index 0 - Default
                    new CellFormat() { FillId = 2, ApplyFill = true },  // Index 1 - Yellow
                    new CellFormat() { FillId = 3, ApplyFill = true },  // Index 2 - Green
                    new CellFormat() { FillId = 4, ApplyFill = true },   // Index 3 - Red
                    new CellFormat() { FillId = 5, ApplyFill = true }   // Index 4 - Qualifier
                )
            );
        }

        // Helper method to create a fill with a specific color
        private static Fill CreateFill(string rgb)
        {
            // A solid pattern fill shows its foreground colour. The RGB hex string is used as
            // given, without an alpha byte.
            return new Fill(
                new PatternFill(new ForegroundColor { Rgb = rgb })
                {
                    PatternType = PatternValues.Solid
                }
            );
        }

        /// <summary>
        /// Single-header version of the data writer: there is no banner row, headers are in row 1
        /// and data starts at row 2, in a new file with the suffix ErrorValidation. The column set,
        /// header colours and RowNumber-based error lookup match the Extended writers.
        /// </summary>
        public static string SaveDataWithErrorsToExcelFile(string originalFilePath, List<Dictionary<string, string>> data, Dictionary<int, string> errors, Dictionary<string, string> mapping)
        {
            if (!File.Exists(originalFilePath))
                throw new FileNotFoundException($"Excel file not found at: {originalFilePath}");

            string directory = Path.GetDirectoryName(originalFilePath);
            string fileNameWithoutExt = Path.GetFileNameWithoutExtension(originalFilePath);
            string outputFileName = $"{fileNameWithoutExt}ErrorValidation.xlsx";
            string outputPath = Path.Combine(directory, outputFileName);

            using (var document = SpreadsheetDocument.Create(outputPath, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();

                var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                worksheetPart.Worksheet = new Worksheet(new SheetData());

                var sheets = workbookPart.Workbook.AppendChild(new Sheets());
                sheets.Append(new Sheet()
                {
                    Id = workbookPart.GetIdOfPart(worksheetPart),
                    SheetId = 1,
                    Name = "Sheet1"
                });

                workbookPart.Workbook.Save();
            }

            using (var doc = SpreadsheetDocument.Open(outputPath, true))
            {
                var workbookPart = doc.WorkbookPart;
                var sheet = workbookPart.Workbook.Sheets.Elements<Sheet>().First();
                var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
                var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();

                sheetData.RemoveAllChildren<Row>();

                var stylePart = workbookPart.WorkbookStylesPart
                    ?? workbookPart.AddNewPart<WorkbookStylesPart>();

                stylePart.Stylesheet = CreateStylesheet();
                stylePart.Stylesheet.Save();
                uint defaultCellFormatIndex=0;                 // normal
                uint yellowCellFormatIndex=1;                  // yellow
                uint originalRowNumberCellFormatIndex =2;       // green
                uint errorCellFormatIndex =3;                  // red

                var propertyNames = new HashSet<string>();
                foreach (var rowData in data)
                {
                    foreach (var key in rowData.Keys)
                    {
                        propertyNames.Add(key);
                    }
                }
                propertyNames.Add("Error");

                var propertyList = propertyNames.ToList();

                // Header row
                var headerRow = new Row() { RowIndex = 1 };
                int columnIndex = 1;
                foreach (var name in propertyList)
                {
                    string headerText;
                    uint headerIndex = yellowCellFormatIndex;

                    if (name == "Error")
                    {
                        headerText= "Error";
                        headerIndex = errorCellFormatIndex;
                    }
                    else if (name == "RowNumber")
                    {
                        headerText= "Original Row Number";
                        headerIndex=originalRowNumberCellFormatIndex;
                    }
                    else
                    {
                        headerText = mapping.ContainsKey(name) ? mapping[name] : name;
                    }

                    headerRow.AppendChild(CreateTextCell(columnIndex, 1, headerText,headerIndex));
                    columnIndex++;
                }
                sheetData.AppendChild(headerRow);

                // Data rows follow the header directly and are numbered from 2.
                int addedDataRowNumber = 2;
                foreach (var rowData in data)
                {
                    var formattedRow = new Row() { RowIndex = (uint)addedDataRowNumber };

                    columnIndex = 1;
                    foreach (var name in propertyList)
                    {
                        string cellValue = string.Empty;
                        

                        if (name=="Error")
                        {
                            int originalRowNumber = int.Parse(rowData["RowNumber"]);
                            if (errors!=null && errors.ContainsKey(originalRowNumber))
                            {
                                cellValue=errors[originalRowNumber];
                            }
                        }
                        else if (rowData.ContainsKey(name))
                        {
                            cellValue = rowData[name];
                        }
                        formattedRow.AppendChild(CreateTextCell(columnIndex, addedDataRowNumber, cellValue, defaultCellFormatIndex)); ;
                        columnIndex++;
                    }
                    sheetData.AppendChild(formattedRow);
                    addedDataRowNumber++;
                }

                worksheetPart.Worksheet.Save();
            }

            return outputFileName;
        }

        /// <summary>
        /// Same single-header layout as SaveDataWithErrorsToExcelFile, saved under the suffix
        /// ErrorSaving.
        /// </summary>
        public static string SaveDataWithSavedErrorsToExcelFile(string originalFilePath, List<Dictionary<string, string>> data, Dictionary<int, string> errors, Dictionary<string, string> mapping)
        {
            if (!File.Exists(originalFilePath))
                throw new FileNotFoundException($"Excel file not found at: {originalFilePath}");

            string directory = Path.GetDirectoryName(originalFilePath);
            string fileNameWithoutExt = Path.GetFileNameWithoutExtension(originalFilePath);
            string outputFileName = $"{fileNameWithoutExt}ErrorSaving.xlsx";
            string outputPath = Path.Combine(directory, outputFileName);

            using (var document = SpreadsheetDocument.Create(outputPath, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();

                var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                worksheetPart.Worksheet = new Worksheet(new SheetData());

                var sheets = workbookPart.Workbook.AppendChild(new Sheets());
                sheets.Append(new Sheet()
                {
                    Id = workbookPart.GetIdOfPart(worksheetPart),
                    SheetId = 1,
                    Name = "Sheet1"
                });

                workbookPart.Workbook.Save();
            }

            using (var doc = SpreadsheetDocument.Open(outputPath, true))
            {
                var workbookPart = doc.WorkbookPart;
                var sheet = workbookPart.Workbook.Sheets.Elements<Sheet>().First();
                var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
                var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();

                sheetData.RemoveAllChildren<Row>();

                var stylePart = workbookPart.WorkbookStylesPart
                    ?? workbookPart.AddNewPart<WorkbookStylesPart>();

                stylePart.Stylesheet = CreateStylesheet();
                stylePart.Stylesheet.Save();
                uint defaultCellFormatIndex=0;                 // normal
                uint yellowCellFormatIndex=1;                  // yellow
                uint originalRowNumberCellFormatIndex =2;       // green
                uint errorCellFormatIndex =3;                  // red

                var propertyNames = new HashSet<string>();
                foreach (var rowData in data)
                {
                    foreach (var key in rowData.Keys)
                    {
                        propertyNames.Add(key);
                    }
                }
                propertyNames.Add("Error");

                var propertyList = propertyNames.ToList();

                // Header row
                var headerRow = new Row() { RowIndex = 1 };
                int columnIndex = 1;
                foreach (var name in propertyList)
                {
                    string headerText;
                    uint headerIndex = yellowCellFormatIndex;

                    if (name == "Error")
                    {
                        headerText= "Error";
                        headerIndex = errorCellFormatIndex;
                    }
                    else if (name == "RowNumber")
                    {
                        headerText= "Original Row Number";
                        headerIndex=originalRowNumberCellFormatIndex;
                    }
                    else
                    {
                        headerText = mapping.ContainsKey(name) ? mapping[name] : name;
                    }

                    headerRow.AppendChild(CreateTextCell(columnIndex, 1, headerText, headerIndex));
                    columnIndex++;
                }
                sheetData.AppendChild(headerRow);

                //Sets the starting row position to 2
                int addedDataRowNumber = 2;
                foreach (var rowData in data)
                {
                    var formattedRow = new Row() { RowIndex = (uint)addedDataRowNumber };

                    columnIndex = 1;
                    foreach (var name in propertyList)
                    {
                        string cellValue = string.Empty;
                        

                        if (name=="Error")
                        {
                            int originalRowNumber = int.Parse(rowData["RowNumber"]);
                            if (errors!=null && errors.ContainsKey(originalRowNumber))
                            {
                                cellValue=errors[originalRowNumber];
                            }
                        }
                        else if (rowData.ContainsKey(name))
                        {
                            cellValue = rowData[name];
                        }
                        formattedRow.AppendChild(CreateTextCell(columnIndex, addedDataRowNumber, cellValue, defaultCellFormatIndex)); ;
                        columnIndex++;
                    }
                    sheetData.AppendChild(formattedRow);
                    addedDataRowNumber++;
                }

                worksheetPart.Worksheet.Save();
            }

            return outputFileName;
        }

        /// <summary>
        /// Copies the source workbook beside it under the suffix ErrorValidation. It then rewrites
        /// the copy's first sheet so that only the header row and the rows named in errors remain,
        /// each with its message in an error column. The error column is reused when a header
        /// reading exactly columnName exists, and otherwise added after the last header cell. Only
        /// the new file name is returned.
        /// </summary>
        public static string AddErrorsToExcelFile(string filePath,Dictionary<int, string> errors,string columnName)
        {
            if (!File.Exists(filePath))
                throw new FileNotFoundException($"Excel file not found at: {filePath}");

            // Determine output file name
            string directory = Path.GetDirectoryName(filePath);
            string originalFileName = Path.GetFileNameWithoutExtension(filePath);
            string newFilePath = Path.Combine(directory, originalFileName + "ErrorValidation.xlsx");
            string fileName = originalFileName + "ErrorValidation.xlsx";

            // Copy original file to new file name
            File.Copy(filePath, newFilePath, true);

            // The copy above overwrites any earlier file of the same name. Only the copy is opened
            // for writing; the source file is not modified.
            using (SpreadsheetDocument doc = SpreadsheetDocument.Open(newFilePath, true))
            {
                var workbookPart = doc.WorkbookPart;
                // GetFirstChild takes the first Sheet element, which is the first tab.
                var sheet = workbookPart.Workbook.Sheets.GetFirstChild<Sheet>();
                if (sheet == null) throw new Exception("Worksheet not found.");

                Worksheet worksheet = ((WorksheetPart)workbookPart.GetPartById(sheet.Id)).Worksheet;
                var sheetData = worksheet.GetFirstChild<SheetData>();
                if (sheetData == null) throw new Exception("Sheet data not found.");

                // --- Detect existing columns based on header row ---
                var headerRow = sheetData.Elements<Row>().FirstOrDefault(r => r.RowIndex == 1);
                // The header must be the stored row whose RowIndex is 1; a sheet without a stored
                // row 1 stops here with an exception.
                if (headerRow == null) throw new Exception("Header row not found.");

                // Header texts in stored-cell order, read through the overload that returns an
                // empty string for a cell with no children.
                List<string> existingHeaders = headerRow.Elements<Cell>()
                                                        .Select(c => GetCellValue(c, workbookPart))
                                                        .ToList();

                // The position plus one is used as a 1-based column number. With five stored
                // header cells and no existing column, the new header goes in column 6, cell F1.
                int errorColIndex = existingHeaders.IndexOf(columnName) + 1; // 1-based index
                if (errorColIndex == 0)
                {
                    // Column doesn't exist → create new column at the end
                    errorColIndex = existingHeaders.Count + 1;
                    string headerCellRef = ConvertToColumnLetter(errorColIndex) + "1";
                    // The new header cell is appended after the existing cells of row 1.
                    headerRow.AppendChild(new Cell
                    {
                        CellReference = headerCellRef,
                        DataType = CellValues.String,
                        CellValue = new CellValue(columnName)
                    });
                }

                string errorColumnLetter = ConvertToColumnLetter(errorColIndex);

                // Get row indexes that need errors
                var errorRowIndexes = new HashSet<uint>();
                // Row numbers are cast to uint so they can be compared with RowIndex values; the
                // keys are sheet row numbers.
                foreach (int rowIndex in errors.Keys) errorRowIndexes.Add((uint)rowIndex);

                // Extract the header row + only rows with errors
                var preservedRows = new List<Row> { headerRow };
                // The list is built before RemoveAllChildren runs, so it still holds the rows to
                // keep. Removing them detaches them from the tree, which lets them be appended
                // again.
                preservedRows.AddRange(sheetData.Elements<Row>()
                                               .Where(r => r.RowIndex != null && errorRowIndexes.Contains(r.RowIndex)));

                // Clear and re-append only preserved rows
                sheetData.RemoveAllChildren<Row>();
                // Appending in RowIndex order keeps rows ascending, as the file format requires.
                // Kept rows keep their sheet numbers, so the copy has gaps where valid rows were
                // dropped.
                foreach (var row in preservedRows.OrderBy(r => r.RowIndex))
                    sheetData.Append(row);

                // --- Add error messages into the appropriate cells ---
                foreach (var kvp in errors)
                {
                    int rowIndex = kvp.Key;  // 1-based
                    string errorMessage = kvp.Value;

                    // Find row or create if missing
                    Row row = sheetData.Elements<Row>().FirstOrDefault(r => r.RowIndex == rowIndex);
                    // An error for a row that is not stored gets a new, empty row appended at the
                    // end of the sheet data.
                    if (row == null)
                    {
                        row = new Row { RowIndex = (uint)rowIndex };
                        sheetData.Append(row);
                    }

                    // Find cell in proper column or create
                    string cellRef = errorColumnLetter + rowIndex.ToString();
                    // An existing cell in the error column is reused, so rerunning on a file that
                    // already has the column overwrites the message.
                    Cell cell = row.Elements<Cell>().FirstOrDefault(c => c.CellReference == cellRef);
                    if (cell == null)
                    {
                        cell = new Cell { CellReference = cellRef };
                        row.Append(cell);
                    }

                    // Messages are stored as String-typed text rather than shared strings.
                    cell.DataType = new EnumValue<CellValues>(CellValues.String);
                    cell.CellValue = new CellValue(errorMessage);
                }

                // Save changes
                worksheet.Save();
            }

            return fileName;
        }
        /// <summary>
        /// Works like AddErrorsToExcelFile, but the copy gets the suffix ErrorSaving and keeps
        /// every row; the messages are added to the rows named in errors.
        /// </summary>
        public static string AddErrorsToExcelFileSaving(string filePath,Dictionary<int,string> errors,string columnName)
        {
            if (!File.Exists(filePath))
                throw new FileNotFoundException($"Excel file not found at: { filePath}");

            // Determine output file name
            string directory = Path.GetDirectoryName(filePath);
            string originalFileName = Path.GetFileNameWithoutExtension(filePath);
            string newFilePath = Path.Combine(directory, originalFileName + "ErrorSaving.xlsx");
            string fileName = originalFileName + "ErrorSaving.xlsx";

            // Copy original file to new file name
            File.Copy(filePath, newFilePath, true);

            using (SpreadsheetDocument doc = SpreadsheetDocument.Open(newFilePath, true))
            {
                var workbookPart = doc.WorkbookPart;
                var sheet = workbookPart.Workbook.Sheets.GetFirstChild<Sheet>();
                if (sheet == null) throw new Exception("Worksheet not found.");

                Worksheet worksheet = ((WorksheetPart)workbookPart.GetPartById(sheet.Id)).Worksheet;
                var sheetData = worksheet.GetFirstChild<SheetData>();
                if (sheetData == null) throw new Exception("Sheet data not found.");

                // --- Detect existing columns based on header row ---
                var headerRow = sheetData.Elements<Row>().FirstOrDefault();
                // The first stored row serves as the header, whatever its RowIndex is.
                if (headerRow == null) throw new Exception("Header row not found.");

                List<string> existingHeaders = headerRow.Elements<Cell>()
                                                        .Select(c => GetCellValue(c, workbookPart))
                                                        .ToList();

                int errorColIndex = existingHeaders.IndexOf(columnName) + 1; // 1-based index
                if (errorColIndex == 0)
                {
                    // Column doesn't exist → create new column at the end
                    errorColIndex = existingHeaders.Count + 1;
                    string headerCellRef = ConvertToColumnLetter(errorColIndex) + "1";
                    headerRow.AppendChild(new Cell
                    {
                        CellReference = headerCellRef,
                        DataType = CellValues.String,
                        CellValue = new CellValue(columnName)
                    });
                }

                string errorColumnLetter = ConvertToColumnLetter(errorColIndex);

                // --- Add error messages into the appropriate cells ---
                foreach (var kvp in errors)
                {
                    // Keys are sheet row numbers, compared with each stored row's RowIndex.
                    int rowIndex = kvp.Key;  // 1-based
                    string errorMessage = kvp.Value;

                    // Find row or create if missing
                    Row row = sheetData.Elements<Row>().FirstOrDefault(r => r.RowIndex == rowIndex);
                    if (row == null)
                    {
                        row = new Row { RowIndex = (uint)rowIndex };
                        sheetData.Append(row);
                    }

                    // Find cell in proper column or create
                    string cellRef = errorColumnLetter + rowIndex.ToString();
                    Cell cell = row.Elements<Cell>().FirstOrDefault(c => c.CellReference == cellRef);
                    if (cell == null)
                    {
                        cell = new Cell { CellReference = cellRef };
                        row.Append(cell);
                    }

                    cell.DataType = new EnumValue<CellValues>(CellValues.String);
                    cell.CellValue = new CellValue(errorMessage);
                }

                // Save changes
                worksheet.Save();
            }

            return fileName;
        }

        #region Helper Methods

        /// <summary>
        /// Gets the string value of a cell, handling shared string references.
        /// </summary>
        private static string GetCellValue(SpreadsheetDocument document, Cell cell)
        {
            // A cell that is not stored reads as an empty string, so callers treat missing and
            // empty cells alike.
            if (cell == null) return string.Empty;

            // InnerText is the raw stored value. Number formatting is not applied, so a date
            // entered in a date-formatted cell reads as its serial number, and booleans read as 1
            // or 0.
            string value = cell.InnerText ?? string.Empty;

            // For a shared string, the stored value is an index into the shared string table:
            // index 3 reads the fourth item, whose combined text, rich-text runs included, is
            // returned.
            if (cell.DataType != null && cell.DataType.Value == CellValues.SharedString)
            {
                return document.WorkbookPart.SharedStringTablePart
                    .SharedStringTable.ElementAt(int.Parse(value)).InnerText;
            }

            return value;
        }

        /// <summary>
        /// Gets the string value of a cell, resolving shared strings if needed.
        /// </summary>
        private static string GetCellValue(Cell cell, WorkbookPart workbookPart)
        {
            // Returns an empty string for a null cell and for a cell with no child elements, such
            // as a cell that only carries a style. Otherwise it resolves shared strings like the
            // document overload.
            if (cell == null || cell.ChildElements.Count == 0)
                return "";

            string value = cell.InnerText;

            if (cell.DataType != null && cell.DataType.Value == CellValues.SharedString)
            {
                return workbookPart.SharedStringTablePart
                    .SharedStringTable.ElementAt(int.Parse(value)).InnerText;
            }

            return value;
        }

        /// <summary>
        /// Converts a 1-based numeric index to an Excel column letter.
        /// </summary>
        private static string ConvertToColumnLetter(int columnNumber)
        {
            // Converts to bijective base 26. Subtracting one before each modulo makes 26 map to Z,
            // not A0. For 28 the first letter is B, then (28 - 1) / 26 = 1 gives A, so the result
            // is AB. Zero or a negative number gives an empty string.
            string columnLetter = "";
            while (columnNumber > 0)
            {
                int modulo = (columnNumber - 1) % 26;
                columnLetter = (char)('A' + modulo) + columnLetter;
                columnNumber = (columnNumber - modulo) / 26;
            }

            return columnLetter;
        }

        /// <summary>
        /// Decides whether trimmed cell text fits a property. Required properties reject empty text
        /// and optional ones accept it; email properties must match IsValidEmail, and every value
        /// must parse as the property's underlying type under the invariant culture.
        /// </summary>
        private static bool IsValidDataType(string value, Type type, bool isRequired, bool isEmail = false)
        {
            value = value?.Trim();

            if (isRequired && string.IsNullOrEmpty(value))
                return false;

            // An empty optional value is accepted before any type or email check, so a blank
            // optional email cell passes.
            if (string.IsNullOrEmpty(value))
                return true;

            // Basic email regex validation
            bool isValidEmailFormat = IsValidEmail(value);
            // IsValidEmail runs for every value, but its result only counts when isEmail is set.
            if (isEmail && !isValidEmailFormat)
            {
                return false;
            }

            // Handle nullable types
            Type underlyingType = Nullable.GetUnderlyingType(type);
            Type actualType = underlyingType ?? type;

            string[] dateFormats = new[] { "dd/MM/yyyy", "d/M/yyyy", "d/MM/yyyy", "dd/M/yyyy" };

            // int uses NumberStyles.Integer, so 1,000 and 5.0 fail while +5 passes.
            try
            {
                // Validate based on the specific DTO property types
                if (actualType == typeof(int))
                    return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
                // double and decimal use NumberStyles.Any, which also accepts group separators,
                // parentheses for negatives, exponents and the invariant currency symbol, so
                // 1,234.5 passes.
                if (actualType == typeof(double))
                    return double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out _);
                if (actualType == typeof(decimal))
                    return decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out _);
                // bool accepts only true or false, in any letter case; 1, 0 and yes fail.
                if (actualType == typeof(bool))
                    return bool.TryParse(value, out _);
                // Dates must be day/month/four-digit year with one or two digits for day and
                // month, the same formats GetTheListOfMappableDataType parses.
                if (actualType == typeof(DateTime))
                    return DateTime.TryParseExact(value, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
                if (type == typeof(string))
                    return true;

                // Any other type, such as long, float, Guid or an enum, fails for non-empty text.
                return false;
            }
            catch
            {
                return false;
            }
        }

        private static bool IsValidEmail(string email)
        {
            // Blank text never counts as an email.
            if (string.IsNullOrWhiteSpace(email))
                return false;

            // Reject consecutive dots explicitly
            if (email.Contains(".."))
                return false;

            // The pattern needs a single @ and no spaces: at least one character before the @, and
            // after it a dot followed by at least two characters, so a domain ending in a single
            // letter fails. The check above also rejects two dots in a row anywhere in the text.
            string pattern = @"^[^\s@]+@[^\s@]+\.[^\s@]{2,}$";
            return Regex.IsMatch(email.Trim(), pattern, RegexOptions.IgnoreCase);
        }

        private static string GetErrorMassage(string columnName, string value)
        {
            // Used by the lookup checks; the Physician case appends its own extra sentence to this
            // text.
            return $"There is no {columnName} with name: {value}";
        }

        /// <summary>
        /// Converts an Excel column name to a 0-based index (e.g., "A" → 0, "AA" → 26).
        /// </summary>
        private static int GetColumnIndexFromName(string columnName)
        {
            // Reads the letters as base 26 with A as 1, then subtracts one at the end: AB gives 1
            // * 26 + 2 = 28, returned as 27. An empty name gives -1, and only upper-case letters
            // give meaningful results.
            int result = 0;
            foreach (char c in columnName)
            {
                result *= 26;
                result += c - 'A' + 1;
            }
            return result - 1;
        }

        /// <summary>
        /// Gets a cell from a row by its 0-based column index.
        /// </summary>
        private static Cell GetCellByColumnIndex(Row row, int columnIndex)
        {
            // Walks the stored cells in order. A cell without a reference is taken to follow the
            // previous one, so its index is the previous index plus one. Returns null when the
            // column has no stored cell, as when A1 and C1 are stored and index 1 is requested.
            int currentIndex = 0;
            foreach (var cell in row.Elements<Cell>())
            {
                var cellIndex = GetColumnIndexFromCell(cell, currentIndex);
                if (cellIndex == columnIndex)
                    return cell;
                currentIndex = cellIndex + 1;
            }
            return null;
        }

        /// <summary>
        /// Extracts the 0-based column index from a cell reference (like "A1" → 0).
        /// Falls back to positional index if reference is missing.
        /// </summary>
        private static int GetColumnIndexFromCell(Cell cell, int fallbackIndex)
        {
            // Only the letters of the reference are kept, so C7 becomes C and then index 2; the
            // fallback is used only when the reference is missing.
            if (cell.CellReference != null)
                return GetColumnIndexFromName(new string(cell.CellReference.Value.Where(char.IsLetter).ToArray()));
            return fallbackIndex;
        }
        #endregion
    }
}
