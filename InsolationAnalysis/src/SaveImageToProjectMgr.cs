using Autodesk.Revit.DB;
using InsolationAnalysis.Properties;
using System;
using System.IO;
using System.Windows.Forms;

namespace InsolationAnalysis
{
    /// <summary>
    /// This class is designed to export a Revit image. The flow of functions is 
    /// commonly as follows:
    /// 
    /// Call constructor.
    /// Call SetResolutionAsPrinterOption() / SetResolutionAsScreenOption()
    /// Call SaveToProject().
    /// 
    /// </summary>
    public class SaveImageToProjectMgr
    {
        #region Public Functions and Properties

        /// <summary>
        /// Constructor. A new instance has default values from the ImageExportOptions class itself.
        /// </summary>
        public SaveImageToProjectMgr()
        {
            m_ImageExportOptions = new ImageExportOptions();
            m_ImageExportOptions.ShouldCreateWebSite = false;
            m_ImageExportOptions.ExportRange = Autodesk.Revit.DB.ExportRange.VisibleRegionOfCurrentView; // Shall only export the current image on the screen
            m_ImageExportOptions.ShadowViewsFileType = ImageFileType.PNG; // could be JPEG or PNG
            m_ImageExportOptions.HLRandWFViewsFileType = ImageFileType.PNG; // could be JPEG or PNG
        }

        /// <summary>
        /// Set an ImageExportOptions instance as a printing image.
        /// </summary>
        /// <param name="imageResolution"></param>
        /// <returns></returns>
        public void SetResolutionAsPrinterOption(ImageResolution imageResolution)
        {
            // Printer output is sized by resolution at 100% zoom. GetImageSizeInfo relies on
            // ZoomType to tell this mode from the screen mode.
            m_ImageExportOptions.ZoomType = Autodesk.Revit.DB.ZoomFitType.Zoom;  // Required if setting ImageResolution with nonzero value 
            m_ImageExportOptions.Zoom = 100;
            m_ImageExportOptions.ImageResolution = imageResolution;
        }

        /// <summary>
        /// Set an ImageExportOptions instance as a screenshot for printing.
        /// 
        /// </summary>
        /// <param name="viewWidth"></param>
        /// <param name="viewHeight"></param>
        public void SetResolutionAsScreenOption(int viewWidth, int viewHeight)
        {
            // Screen output is sized by PixelSize. GetImageSizeInfo treats FitToPage as screen
            // mode for caching.
            m_ImageExportOptions.ZoomType = Autodesk.Revit.DB.ZoomFitType.FitToPage; // Required if setting PixelSize with nonzero value
            m_ImageExportOptions.Zoom = 1;

            // The longer side sets PixelSize and the fit direction. A square view uses the
            // vertical branch.
            if (viewWidth > viewHeight)
            {
                m_ImageExportOptions.PixelSize = viewWidth;
                m_ImageExportOptions.FitDirection = FitDirectionType.Horizontal;
            }
            else
            {
                m_ImageExportOptions.PixelSize = viewHeight;
                m_ImageExportOptions.FitDirection = FitDirectionType.Vertical;
            }
        }

        /// <summary>
        /// Save to the project of Revit.
        /// 
        /// Suppose that input imageExportOptions doesn't have ViewName property, applicationDocument.GetValidImageViewName() is useful.
        /// </summary>
        public void SaveToProject(Autodesk.Revit.DB.Document doc)
        {
            FormSaveImageToProject formSaveImageToProject = new FormSaveImageToProject(doc, this);
            if (DialogResult.OK == formSaveImageToProject.ShowDialog())
            {
                // The external event is raised only when the dialog returns OK and the options,
                // including ViewName, pass Revit's validity check.
                if (ImageExportOptions.IsValidForSaveToProjectAsImage(m_ImageExportOptions, doc))
                {
                    // add external event for saving image to project
                    Singleton<InsolationAnalysisModel>.GetInstance().ExternalEventMgr.Raise(
                        ExternalEventTaskType.SaveImageToProject, doc, m_ImageExportOptions);
                }
            }
        }

        /// <summary>
        /// Access to this classes ImageExportOptions instance.
        /// </summary>
        public ImageExportOptions ImageExportOptions { get { return m_ImageExportOptions; } }

        /// <summary>
        /// Generate a valid image view name.
        /// 
        /// It would be better to use this function to specify m_ImageExportOptions.ViewName.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public string GetValidImageViewName(Autodesk.Revit.DB.Document doc)
        {
            int imageNameNumber = 1;
            m_ImageExportOptions.ViewName = m_ImageNamePrefix + "_" + imageNameNumber.ToString();
            // The number counts up from 1 until Revit accepts the name. The accepted name stays in
            // ViewName on the shared options.
            while (!ImageExportOptions.IsValidForSaveToProjectAsImage(m_ImageExportOptions, doc))
            {
                imageNameNumber++;
                m_ImageExportOptions.ViewName = m_ImageNamePrefix + "_" + imageNameNumber.ToString();
            }
            return m_ImageExportOptions.ViewName;
        }

        /// <summary>
        /// Check whether valid image name is specified.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="imageViewName"></param>
        /// <returns></returns>
        public bool IsValidImageViewName(Autodesk.Revit.DB.Document doc, string imageViewName)
        {
            // Checking a name also leaves it set as ViewName on the options.
            m_ImageExportOptions.ViewName = imageViewName;

            return ImageExportOptions.IsValidForSaveToProjectAsImage(m_ImageExportOptions, doc);
        }

        /// <summary>
        /// Return resolution information of the output of Save to Project..
        /// 
        /// NOTE: This function asks Application Document to save a temporary Revit image and delete it.
        /// So it doesn't behave expeditiously as the first time.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="imageSizeInfo"></param>
        /// <returns></returns>
        public bool GetImageSizeInfo(Autodesk.Revit.DB.Document doc, out ImageSizeInfo imageSizeInfo)
        {
            imageSizeInfo = new ImageSizeInfo();

            // pixel magnification of image against picture in Revit
            double pixelMag = 1.0;
            // pixelMag is relative to 72 DPI, so DPI_150 gives 2, DPI_300 gives 4 and DPI_600
            // gives 8. Any other resolution leaves it at 1.
            if (m_ImageExportOptions.ImageResolution == ImageResolution.DPI_150)
                pixelMag *= 2.0;
            else if (m_ImageExportOptions.ImageResolution == ImageResolution.DPI_300)
                pixelMag *= 4.0;
            else if (m_ImageExportOptions.ImageResolution == ImageResolution.DPI_600)
                pixelMag *= 8.0;

            if (m_ImageExportOptions.ZoomType == Autodesk.Revit.DB.ZoomFitType.FitToPage)
            {
                // If the image resolution settings have not been changed, the result the last time can be used.
                if (m_LastPixelSize == m_ImageExportOptions.PixelSize)
                {
                    imageSizeInfo = m_LastImageSizeInfoForScreen;
                    return true;
                }
            }
            else
            {
                // If the image resolution settings have not been changed, the result the last time can be used.
                if (m_LastImageSizeInfoForPrinter != null)
                {
                    imageSizeInfo = ScaledPrinterImageSizeInfo(pixelMag);
                    return true;
                }
            }

            int divisionRatio = 1; // Divide the actual number of pixels in the height and width of the image
            int lastPixelSize = 0; // Preserves the value of ImageExportOptions.PixelSize



            if (m_ImageExportOptions.ZoomType == Autodesk.Revit.DB.ZoomFitType.Zoom)
            {
                // If it is Zoom, in order to shorten the creation time, it is created at a reduced zoom of the original image size.
                m_ImageExportOptions.Zoom = 100 / 50;
                divisionRatio = 100 / m_ImageExportOptions.Zoom;
                // The estimate path overwrites Zoom, ImageResolution, PixelSize and FilePath on
                // the shared options, and they are not restored after the export. Callers that
                // export afterwards need to apply the resolution settings again.
                m_ImageExportOptions.ImageResolution = ImageResolution.DPI_72; // This value is suitable for making an approximate value.
            }
            else
            {
                m_ImageExportOptions.Zoom = 1;
                lastPixelSize = m_ImageExportOptions.PixelSize;
                // Exporting at half the pixel size shortens the export. divisionRatio 2 restores
                // the full size, so an odd PixelSize loses one pixel, e.g. 1001 becomes 500 and is
                // reported as 1000.
                m_ImageExportOptions.PixelSize = m_ImageExportOptions.PixelSize / 2;
                divisionRatio = 2;
            }

            m_ImageExportOptions.FilePath = Path.GetTempPath() + @"InsolationTempImage.PNG";

            // Deleting any leftover file first means the File.Exists check after ExportImage is
            // true only if this export wrote the file.
            if(File.Exists(m_ImageExportOptions.FilePath))
            {
                File.Delete(m_ImageExportOptions.FilePath);
            }

            doc.ExportImage(m_ImageExportOptions);

            bool returnValue = false;

            if (File.Exists(m_ImageExportOptions.FilePath))
            {
                try
                {
                    System.Drawing.Image image = System.Drawing.Image.FromFile(m_ImageExportOptions.FilePath);
                    // The temporary export was made smaller, so its pixel count is scaled back up
                    // by divisionRatio. For example, a 40 x 24 image at Zoom 2 with divisionRatio
                    // 50 reports 2000 x 1200.
                    imageSizeInfo.Width = image.Width * divisionRatio;
                    imageSizeInfo.Height = image.Height * divisionRatio;

                    // I used Png file format, so I needed the amount of pixel data from this value.
                    // ImageSize is rounded to an approximate value in units of bytes.
                    // Even a value that is not accurate is a good guide of examination.
                    imageSizeInfo.UnCompressedImageSize = (UInt64)(Math.Round((double)image.Width * (double)image.Height
                        * 3.0 * (double)divisionRatio * (double)divisionRatio / 1024.0));

                    // Save the information according to the export type.
                    if (m_ImageExportOptions.ZoomType == Autodesk.Revit.DB.ZoomFitType.Zoom)
                    {
                        // This is cached at the 72 DPI base. A later call rescales it with
                        // pixelMag instead of exporting again.
                        m_LastImageSizeInfoForPrinter = imageSizeInfo;
                        imageSizeInfo = ScaledPrinterImageSizeInfo(pixelMag);
                    }
                    else
                    {
                        // The screen cache is keyed on the PixelSize before it was halved, so the
                        // comparison at the top matches the caller's setting.
                        m_LastPixelSize = lastPixelSize; // Save just before the temporary conversion process .
                        m_LastImageSizeInfoForScreen = imageSizeInfo;
                    }

                    image.Dispose();
                    returnValue = true;
                }
                finally
                {
                    // The temporary file is removed even if loading the image throws.
                    File.Delete(m_ImageExportOptions.FilePath);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Scales the 72 DPI cache to the chosen resolution. Width and height grow by pixelMag and
        /// the byte estimate by pixelMag squared. For example, a cached 1000 x 600 at DPI_300 gives
        /// 4000 x 2400 and 16 times the size.
        /// </summary>
        private ImageSizeInfo ScaledPrinterImageSizeInfo(double pixelMag)
        {
            ImageSizeInfo imageSizeInfo = new ImageSizeInfo();
            imageSizeInfo.Width = (int)(m_LastImageSizeInfoForPrinter.Width * pixelMag);
            imageSizeInfo.Height = (int)(m_LastImageSizeInfoForPrinter.Height * pixelMag);
            imageSizeInfo.UnCompressedImageSize = (UInt64)(Math.Round(
                (m_LastImageSizeInfoForPrinter.UnCompressedImageSize * pixelMag * pixelMag)));
            return imageSizeInfo;
        }

        /// <summary>
        /// Estimates of initial values(such as a file size ) and methods not used for iterative processing, disregarding the results save the result.
        /// </summary>
        public void ResetCache()
        {
            // After a reset, the next GetImageSizeInfo call always performs a temporary export for
            // printer mode, and for screen mode unless PixelSize is 0.
            m_LastPixelSize = 0;
            m_LastImageSizeInfoForScreen = null;
            m_LastImageSizeInfoForPrinter = null;
        }
        #endregion

        #region Member Variables

        /// <summary>
        /// The prefix comes from resources and is followed by "_" and a number, e.g. prefix_1.
        /// </summary>
        private string m_ImageNamePrefix = Resources.ImagePrefix;

        /// <summary>
        /// Save the value of ImageSizeInfo at last.
        /// m_LastImageSizeInfoForScreen is for screen operation.
        /// m_LastImageSizeInfoForPrinter is for printer operationl.
        /// 
        /// This information is used only to decide which value can be reused by comparing.
        /// Considering the calculation load, The information is not discarded. The user discard it at hand.
        /// </summary>
        private int m_LastPixelSize;
        private ImageSizeInfo m_LastImageSizeInfoForScreen;
        private ImageSizeInfo m_LastImageSizeInfoForPrinter;

        ImageExportOptions m_ImageExportOptions;

        #endregion
    }
}
