/*
 * Reads an uploaded .xlsx or .xlsm file and maps each filled data row of its first worksheet into
 * a new T through reflection, guided by the configured text and drop-down column descriptions.
 * UploadFileService first checks that a file with content and a matching extension arrived and
 * loads it into EPPlus. CheckDataBasicValidation then rejects empty sheets and sheets with more
 * filled rows than allowed. A missing required value is written into the item's error property and
 * recorded in ValidationExceptions, which turns the result into NeedToReview while the item is
 * still kept in Data. downloadExcel sends a stream held by a result model as an attachment.
 */
namespace Excel
{
    using Excel.Enums;
    using Excel.Models.Upload;
    using HMIS.Core.Log;
    using OfficeOpenXml;
    using OfficeOpenXml.Drawing;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System;
    using Excel.Models;
    using System.Reflection;
    using System.ComponentModel;
    using System.Data;
    using System.Web;
    using System.Net.Http;
    using System.Net;
    using System.Net.Http.Headers;
    /// <summary>
    /// T needs a public parameterless constructor and properties named by the column descriptions,
    /// since each row is created with Activator.CreateInstance and filled through reflection.
    /// </summary>
    public class UploadExcel<T>
    {
        private List<ExcelTextColumn> _ExcelTextColumn;
        private List<ExcelDropdownColumn> _ExcelDropdownColumn;
        /// <summary>
        /// Upper limit on the number of filled data rows, row 1 not counted.
        /// </summary>
        private int _MaxAllowedLength;
        /// <summary>
        /// Only columns 1 to this number are scanned when deciding whether a row is filled.
        /// </summary>
        private int TotalNumberOfColumns;


        /// <summary>
        /// Uses an empty drop-down list, so only text columns are mapped.
        /// </summary>
        public UploadExcel(List<ExcelTextColumn> excelTextColumn, int maxAllowedLength, int totalNumberOfColumns)
        {
            this._ExcelTextColumn = excelTextColumn;
            this._ExcelDropdownColumn = new List<ExcelDropdownColumn>();
            this._MaxAllowedLength = maxAllowedLength;
            this.TotalNumberOfColumns = totalNumberOfColumns;
        }

        public UploadExcel(List<ExcelTextColumn> excelTextColumn, List<ExcelDropdownColumn> excelDropdownColumn, int maxAllowedLength, int totalNumberOfColumns)
        {
            this._ExcelTextColumn = excelTextColumn;
            this._ExcelDropdownColumn = excelDropdownColumn;
            this._MaxAllowedLength = maxAllowedLength;
            this.TotalNumberOfColumns = totalNumberOfColumns;
        }
        /// <summary>
        /// Returns only a result code when the file itself is rejected; when rows need review, the
        /// uploaded file name is also copied onto the result.
        /// </summary>
        public UploadResultModel UploadFileService(HttpPostedFile file)
        {
            try
            {
                UploadResultModel output = new UploadResultModel();
 
                UploadResult result = ValidateUploadedFileStructure(file);
                if (result == UploadResult.Success)
                {
                    var sheet = GetExcelWorksheet(file);
                     output = CheckDataBasicValidation(sheet);
                    if (output.Result == UploadResult.NeedToReview)
                    {
                        output.FileName = file.FileName;
                    }
                    return output;
                }
                else
                {
                    output.Result = result;
                    return output;
                }
            }
            catch (Exception ex)
            {

                LogFactory<UploadExcel<T>>.LogException(ex);
                throw;
            }
        }
        #region Functions

        /// <summary>
        /// Emptiness is checked first, so a null file never reaches IsExcelFile, which reads
        /// file.FileName.
        /// </summary>
        private UploadResult ValidateUploadedFileStructure(HttpPostedFile file)
        {
            if (IsPostedFileEmpty(file))
            {
                return UploadResult.EmptyExcel;
            }

            if (!IsExcelFile(file))
            {
                return UploadResult.WrongFile;
            }
            return UploadResult.Success;
        }
        private bool IsPostedFileEmpty(HttpPostedFile file)
        {
            return file == null || file.ContentLength == 0;
        }

        /// <summary>
        /// Only the extension is checked, ignoring case: Data.XLSX passes, while Data.xls and
        /// Data.csv return WrongFile.
        /// </summary>
        private bool IsExcelFile(HttpPostedFile file)
        {
            var extension = Path.GetExtension(file.FileName);
            return extension.ToLower() == ".xlsx" || extension.ToLower() == ".xlsm";
        }
        /// <summary>
        /// The upload is copied into a MemoryStream and loaded, and only the first worksheet is
        /// read.
        /// </summary>
        private ExcelWorksheet GetExcelWorksheet(HttpPostedFile excelFile)
        {
            Stream stream = new MemoryStream();
            excelFile.InputStream.CopyTo(stream);
            ExcelPackage package = new ExcelPackage();
            package.Load(stream);
            return package.Workbook.Worksheets.First();
        }

        private bool IsEmptyExcel(ExcelWorksheet sheet)
        {
            // A null Dimension means the sheet has no cells, and fewer than 2 rows means at most a
            // header row, so both count as empty.
            return sheet.Dimension == null || sheet.Dimension.Rows < 2;
        }
        /// <summary>
        /// Scans rows 2 to Dimension.Rows across columns 1 to TotalNumberOfColumns and yields each
        /// row that has text in any of them, once. Row 4 with values in columns 1 and 3 yields 4 a
        /// single time, and a row with values only beyond TotalNumberOfColumns is skipped.
        /// </summary>
        private IEnumerable<int> GetFilledRows(ExcelWorksheet sheet)
        {
            return sheet
                .Cells[2, 1, sheet.Dimension.Rows, TotalNumberOfColumns]
                .Select((ExcelRangeBase cell) => new { Value = ((cell.Value) ?? string.Empty).ToString(), Row = cell.Start.Row })
                .Where((c) => !string.IsNullOrEmpty(c.Value))
                .Select(c => c.Row)
                .Distinct();
        }
        private UploadResultModel CheckDataBasicValidation(ExcelWorksheet sheet)
        {
            UploadResultModel result = new UploadResultModel();
            result.Result = UploadResult.Success;

            List<T> output = new List<T>();

            if (IsEmptyExcel(sheet))
            {
                result.Result = UploadResult.EmptyExcel;
                return result;
            }
            // The query is lazy, so each Count() call and the loop below scan the cells again.
            IEnumerable<int> filledRows = GetFilledRows(sheet);
            // With _MaxAllowedLength 100 and 101 filled rows, the upload is rejected before any
            // row is mapped.
            if (filledRows.Count() > _MaxAllowedLength)
            {
                result.Result = UploadResult.ExceedMaxLength;
                return result;
            }

            // Reached when the used range has data rows but none of them has text in the scanned
            // columns.
            if (filledRows.Count() == 0)
            {
                result.Result = UploadResult.EmptyExcel;
                return result;
            }


            foreach (var i in filledRows)
            {

                T item = (T)Activator.CreateInstance(typeof(T));

                foreach (ExcelTextColumn textColumn in _ExcelTextColumn)
                {
                    // A missing cell value becomes an empty string, so Required is tested against
                    // empty text.
                    string cellValue = sheet.Cells[i, textColumn.ColumnNumber]?.Value == null ? "" : sheet.Cells[i, textColumn.ColumnNumber].Value.ToString();
                    if (textColumn.Required && String.IsNullOrEmpty(cellValue))
                    {
                        item.GetType().GetProperty(textColumn.ErrorPropertyName).SetValue(item, textColumn.RequiredMessage + ";");
                        result.ValidationExceptions.Add(new ValidationException() { Message = textColumn.RequiredMessage + ";" });
                        // continue skips only the model property for this column; the row goes on
                        // to the remaining columns and is still added to output.
                        continue;
                    }
                    else
                    {
                        item.GetType().GetProperty(textColumn.ClassModelPropertyName).SetValue(item, cellValue);
                        
                    }
                }
                foreach (ExcelDropdownColumn dropdownColumn in _ExcelDropdownColumn)
                {
                    sheet.Column(dropdownColumn.IdColumnNumber).Hidden = false;
                    string cellValue = sheet.Cells[i, dropdownColumn.ColumnNumber]?.Value == null ? "" : sheet.Cells[i, dropdownColumn.ColumnNumber].Value.ToString();
                    // An empty id cell is read as "0".
                    string cellIdValue = sheet.Cells[i, dropdownColumn.IdColumnNumber]?.Value == null ? "0" : sheet.Cells[i, dropdownColumn.IdColumnNumber].Value.ToString();
                    if (dropdownColumn.Required && String.IsNullOrEmpty(cellValue))
                    {
                        item.GetType().GetProperty(dropdownColumn.ErrorPropertyName).SetValue(item, dropdownColumn.RequiredMessage + ";");
                        result.ValidationExceptions.Add(new ValidationException() { Message = dropdownColumn.RequiredMessage + ";" });
                        continue;
                    }
                    else
                    {
                        // An id containing '#', such as the #N/A a VLOOKUP gives for unmatched
                        // text, is replaced with "0" before conversion.
                        cellIdValue = cellIdValue.Contains('#') ? "0" : cellIdValue;
                        item.GetType().GetProperty(dropdownColumn.ClassModelPropertyName).SetValue(item, cellValue);
                        SetPropertyValueFromString(item, dropdownColumn.IdModelPropertyName, cellIdValue);
                    }
                }
                output.Add(item);
                // Once any row has added an exception, the result stays NeedToReview for all later
                // rows.
                if (result.ValidationExceptions.Any())
                {
                    result.Result = UploadResult.NeedToReview;
                }

            }



            result.Data = output;
            return result;
        }

        /// <summary>
        /// Rewinds output.Stream to 0 so the response body starts at the first byte; output.Stream
        /// must already be set.
        /// </summary>
        public HttpResponseMessage downloadExcel(UploadResultModel output)
        {
            HttpResponseMessage result = new HttpResponseMessage(HttpStatusCode.OK);

            var memory = output.Stream;
            memory.Position = 0;
            result.Content = new StreamContent(memory);
            result.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
            result.Content.Headers.ContentDisposition.FileName = output.FileName;
            string contentType = "application/vnd.ms-excel";
            result.Content.Headers.ContentType = new MediaTypeHeaderValue(contentType);
            result.Headers.Add("Access-Control-Expose-Headers", "Content-Disposition");
            return result;
        }
        /// <summary>
        /// Converts a string to the named property's type through Convert.ChangeType. On a
        /// Nullable&lt;&gt; property, a null string sets null, and an empty string sets null on any
        /// property. A value that fails to convert, such as "abc" for an int property, is stored as
        /// 0.
        /// </summary>
        private void SetPropertyValueFromString(object target, string propertyName, string propertyValue)
        {
            PropertyInfo pi = target.GetType().GetProperty(propertyName);
            Type propertyType = pi.PropertyType;

            // If type is nullable and string is null, set a null value.
            if (propertyType.IsGenericType && propertyType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
            {
                if (propertyValue == null)
                {
                    pi.SetValue(target, null, null);
                    return;
                }
                else
                {
                    // Convert.ChangeType cannot target Nullable<int> directly, so the underlying
                    // type, such as int, is used instead.
                    propertyType = new NullableConverter(pi.PropertyType).UnderlyingType;
                }
            }

            if (!String.IsNullOrEmpty(propertyValue))
            {
                try
                {
                    pi.SetValue(target, Convert.ChangeType(propertyValue, propertyType), null);
                }
                catch 
                {
                    // A value like "12a" for an int lands here and becomes 0; if "0" cannot
                    // convert to the type either, this second call throws.
                    propertyValue = "0";
                    pi.SetValue(target, Convert.ChangeType(propertyValue, propertyType), null);

                }
            }
            else
            {
                // Reflection stores null as the type's default on a non-nullable value type, so an
                // int property becomes 0 here.
                pi.SetValue(target, null, null);


            }
        }
        #endregion
    }
}
