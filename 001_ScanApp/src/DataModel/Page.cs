/*
 * Holds one scanned page: its image, a DocumentLayout, a divide point and left and right header
 * texts. Each property reads and writes its private field directly, with no checks, so null passes
 * through unchanged.
 */
using OCR;
using OCR.TesseractWrapper;
using System.Drawing;

namespace ScanApp.DataModel
{
    public class Page
    {
        Image _image; 

        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        DocumentLayout _documentLayout;

        public DocumentLayout DocumentLayout
        {
            get { return _documentLayout; }
            set { _documentLayout = value; }
        }


        /// <summary>
        /// Point is a value type, so this is (0, 0) until set, while the reference fields start
        /// null.
        /// </summary>
        private Point _dividePoint;

        public Point DividePoint
        {
            get { return _dividePoint; }
            set { _dividePoint = value; }
        }


        private string _leftHeaderText;

        public string LeftHeaderText
        {
            get { return _leftHeaderText; }
            set { _leftHeaderText = value; }
        }

        private string _rightHeaderText;

        public string RightHeaderText
        {
            get { return _rightHeaderText; }
            set { _rightHeaderText = value; }
        }
        

        

    }
}
