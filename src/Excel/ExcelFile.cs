/*
 * Builds an Excel workbook in memory with one named worksheet and returns it as an HTTP attachment
 * response. Each DownLoad overload creates a MemoryStream and wraps it in an EPPlus ExcelPackage.
 * It adds the worksheet and applies the protection flag. It then fills the sheet in one of two
 * ways: through LayoutManager using the stored Layout, or through a caller-supplied
 * CreateWorkSheetLayout delegate that also receives the transaction timeout. CreateFile saves the
 * package and pairs its stream with the file name, and the stream is rewound before StreamContent
 * sends it.
 */
namespace Excel
{
    #region using
    using Excel.Enums;
    using Excel.Models;
    using Excel.Models.Layout;
    using HMIS.Core.Log;
    using OfficeOpenXml;
    using OfficeOpenXml.Drawing;
    using System;
    using System.IO;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Web;
    using System.Web.UI.WebControls;
    
    #endregion
    
    /// <summary>
    /// Which constructor is used decides which settings exist: the first two leave
    /// TransactionTimeOut at 0 and IsProtected false, and the third sets no Layout, which only the
    /// delegate-based DownLoad overload does not read.
    /// </summary>
    public class ExcelFile
    {
        /// <summary>
        /// Passed only to the CreateWorkSheetLayout delegate; the parameterless DownLoad never
        /// reads it.
        /// </summary>
        private int TransactionTimeOut { get; set; }
        private string WorkSheetName { get; set; }
        private string FileName { get; set; }
        /// <summary>
        /// Copied to the worksheet's Protection.IsProtected both right after the sheet is added and
        /// again in CreateFile just before saving.
        /// </summary>
        private bool IsProtected { get; set; }
        private Excel.Models.Layout.Layout Layout { get; set; }
        public ExcelFile (Excel.Models.Layout.Layout layout, string fileName, string workSheetName)
        {
            Layout = layout;
            FileName = fileName;
            WorkSheetName = workSheetName;
        }
        public ExcelFile(Excel.Models.Layout.Layout layout, string fileName, string workSheetName, int transactionTimeOut)
        {
            Layout = layout;
            FileName = fileName;
            WorkSheetName = workSheetName;
            TransactionTimeOut = transactionTimeOut;
        }
        public ExcelFile(string fileName, string workSheetName, int transactionTimeOut, bool isProtected)
        {
            FileName = fileName;
            WorkSheetName = workSheetName;
            TransactionTimeOut = transactionTimeOut;
            IsProtected = isProtected;
        }
        #region Private method
        /// <summary>
        /// Saves the package into the stream it was constructed over and returns that same stream
        /// with FileName. Protection is set again here, so the saved sheet carries IsProtected
        /// whatever the layout step did. The stream is left at its end; callers reset Position
        /// afterward.
        /// </summary>
        private Excel.Models.StreamSaveResult CreateFile(ExcelPackage package, ExcelWorksheet worksheet)
        {
            StreamSaveResult excelOutput = new StreamSaveResult();
  
            try
            {
                worksheet.Protection.IsProtected = IsProtected;
                package.Save();
                excelOutput.Stream = package.Stream;
                excelOutput.FileName = FileName;
            }
            catch (Exception ex)
            {
                LogFactory<ExcelFile>.LogException(ex);
                // Rethrowing with a bare throw keeps the original stack trace, so the caller still
                // sees the failure after it is logged.
                throw;
            }
            return excelOutput;
        }
        #endregion

        #region Public method
        /// <summary>
        /// Builds the sheet from the stored Layout through LayoutManager, then answers with status
        /// 200 and the workbook as a downloadable attachment.
        /// </summary>
        public HttpResponseMessage DownLoad()
        {                        
            LogFactory<ExcelFile>.Log(HMIS.Core.Log.Enums.LogLevel.Debug, FileName + "_DownloadExcel", HMIS.Core.Log.Enums.LogType.Api);
            LogFactory<ExcelFile>.Log(HMIS.Core.Log.Enums.LogLevel.Debug, "Start: Download File", HMIS.Core.Log.Enums.LogType.Api);
            StreamSaveResult excelOutput = new StreamSaveResult() { FileName = FileName };

            try
            {
                // The package writes into this MemoryStream when saved, so the stream returned
                // later holds the whole workbook.
                excelOutput.Stream = new MemoryStream();
                ExcelPackage package = new ExcelPackage(excelOutput.Stream);
                ExcelWorksheet worksheet = package.Workbook.Worksheets.Add(WorkSheetName);
                worksheet.Protection.IsProtected = IsProtected;
                LayoutManager layoutManager = new LayoutManager(Layout);             
                // The package and worksheet go by ref, so the local variables that CreateFile
                // saves are whatever the layout step leaves in them.
                layoutManager.CreateSheetLayout(ref package, ref worksheet);
                // excelOutput is replaced by CreateFile's result, which carries the same stream
                // and the FileName.
                excelOutput = CreateFile(package, worksheet);


            }
            catch (Exception ex)
            {
                LogFactory<ExcelFile>.LogException(ex);
                throw;
            }
            LogFactory<ExcelFile>.Log(HMIS.Core.Log.Enums.LogLevel.Debug, "End : Download File", HMIS.Core.Log.Enums.LogType.Api);

            // Saving leaves the stream positioned at its end; rewinding to 0 lets StreamContent
            // send the workbook from its first byte instead of an empty body.
            if (excelOutput.Stream != null)
                excelOutput.Stream.Position = 0;

            HttpResponseMessage result = new HttpResponseMessage(System.Net.HttpStatusCode.OK);
 
            string contentType = "application/vnd.ms-excel";
            result.Content = new StreamContent(excelOutput.Stream);
            result.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
            result.Content.Headers.ContentDisposition.FileName = excelOutput.FileName;
            result.Content.Headers.ContentType = new MediaTypeHeaderValue(contentType);
            // Without this header, browser scripts served from another origin cannot read
            // Content-Disposition and so cannot see the attachment file name.
            result.Headers.Add("Access-Control-Expose-Headers", "Content-Disposition");
            return result;
        }
        #endregion

        #region Public method
        /// <summary>
        /// Same flow as the parameterless overload, except the caller's delegate fills the sheet
        /// and receives TransactionTimeOut, and Layout is not used.
        /// </summary>
        public HttpResponseMessage DownLoad(CreateWorkSheetLayout CreateSheetLayout)
        {
            LogFactory<ExcelFile>.Log(HMIS.Core.Log.Enums.LogLevel.Debug, FileName + "_DownloadExcel", HMIS.Core.Log.Enums.LogType.Api);
            LogFactory<ExcelFile>.Log(HMIS.Core.Log.Enums.LogLevel.Debug, "Start: Download File", HMIS.Core.Log.Enums.LogType.Api);
            StreamSaveResult excelOutput = new StreamSaveResult() { FileName = FileName };

            try
            {
                excelOutput.Stream = new MemoryStream();
                ExcelPackage package = new ExcelPackage(excelOutput.Stream);
                ExcelWorksheet worksheet = package.Workbook.Worksheets.Add(WorkSheetName);
                worksheet.Protection.IsProtected = IsProtected;
                CreateSheetLayout(ref package, ref worksheet, TransactionTimeOut);
              
                excelOutput = CreateFile(package, worksheet);
                

            }
            catch (Exception ex)
            {
                LogFactory<ExcelFile>.LogException(ex);
                throw;
            }
            LogFactory<ExcelFile>.Log(HMIS.Core.Log.Enums.LogLevel.Debug, "End : Download File", HMIS.Core.Log.Enums.LogType.Api);

            if (excelOutput.Stream != null)
                excelOutput.Stream.Position = 0;

            HttpResponseMessage result = new HttpResponseMessage(System.Net.HttpStatusCode.OK);

            string contentType = "application/vnd.ms-excel";
            result.Content = new StreamContent(excelOutput.Stream);
            result.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
            result.Content.Headers.ContentDisposition.FileName = excelOutput.FileName;
            result.Content.Headers.ContentType = new MediaTypeHeaderValue(contentType);
            result.Headers.Add("Access-Control-Expose-Headers", "Content-Disposition");
            return result;
        }
        #endregion
    }
}
