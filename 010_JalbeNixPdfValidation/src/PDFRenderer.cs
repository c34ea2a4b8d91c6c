using Apitron.PDF.Rasterizer;
using Apitron.PDF.Rasterizer.Configuration;
using System.Drawing;
using System.IO;

namespace JalbeNix.PdfValidation
{
    //PDFRenderer is an assistant object that enables rendering pdf files into Bitmap Objects.
    //this method initializes the rendering environment that is necessary and synchronously returns the rendered pdf page
    // ReSharper disable once ClassNeverInstantiated.Global
    public class PDFRenderer
    {
        //Render is the main and only function for the renderer
        //It accepts the input file and a resolution for the rendering process.
        //the function returns an image of the rendered page, and the user is responsible of deleting that resource.
        public static Bitmap Render(string inputFileName, double resolution)
        {
            // The stream is opened read-only and disposed when the method returns, so the PDF file
            // is not held open after rendering.
            using (FileStream inputStream = new FileStream(inputFileName, FileMode.Open, FileAccess.Read))
            {
                using (Document document = new Document(inputStream, null))
                {
                    RenderingSettings renderSettings = new RenderingSettings();
                    // Only the first page of the document is rendered. The returned bitmap is
                    // created before the document and stream are disposed, so it stays valid after
                    // they are closed.
                    return document.Pages[0].Render(new Resolution(resolution, resolution), renderSettings);
                }
            }
        }

    }
}
