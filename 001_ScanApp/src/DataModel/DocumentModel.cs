/*
 * Keeps a document's scanned pages in insertion order and raises StateChanged after every Clear or
 * AddImage.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScanApp.DataModel
{
    public class DocumentModel
    {

        List<Page> pagesList = new List<Page>();

        public Page[] Pages
        {
            // Returns a fresh array, so callers can't change the list itself, though the Page
            // objects are shared.
            get { return pagesList.ToArray(); }
        }

        public void Clear()
        {
            pagesList.Clear();
            FireStateChanged();
        }

        public void AddImage(System.Drawing.Image image)
        {


            Page pageModel = new Page();
            // Other page fields stay at their defaults.
            pageModel.Image = image;

            pagesList.Add(pageModel);

            FireStateChanged();

        }

        public event EventHandler<EventArgs> StateChanged;

        protected void FireStateChanged()
        {
            if (StateChanged != null)
                StateChanged(this, EventArgs.Empty);
        }
        
    }
    
}
