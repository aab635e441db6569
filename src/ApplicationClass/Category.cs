using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PhaseIt
{
    /// <summary>
    /// Hierarchy / Folders/ Tags / Topics
    /// </summary>
    [Serializable]
    public class Category : DataInstance
    {
        public string Name = "Category";
        /// <summary>
        /// Each entry is held at most once; see AddLinkToEntry.
        /// </summary>
        List<ProjectPDFEntry> linksToPdfEntries = new List<ProjectPDFEntry>();      // links to PDF entries for node
        List<Category> linksToOtherCategories = new List<Category>();               // links to subcategories
        /// <summary>
        /// AddCategoryLink does not set this field. Callers keep both directions of a link in step.
        /// </summary>
        Category parentCategory;                    // link back to parent node (to update entry with new category)

        public Category(Point canvasIconPosition)
            : base()
        {
            this.CanvasIconPosition = canvasIconPosition;
        }


        public Category(string name, Point canvasIconPosition)
            : base()
        { 
            this.Name = name;
            this.CanvasIconPosition = canvasIconPosition;
        }

        #region getters and setters

        public List<ProjectPDFEntry> LinksToPdfEntries
        {
            get { return linksToPdfEntries; }
        }

        /// <summary>
        /// Returns the live list, so a caller's changes alter this category directly.
        /// </summary>
        public List<Category> ChildrenCategories
        {
            get { return linksToOtherCategories; }
        }

        public Category ParentCategory
        {
            get { return parentCategory; }
            set { parentCategory = value; }
        }

        #endregion


        /// <summary>
        /// Add a new PDF entry for this category
        /// </summary>
        /// <param name="pdfEntry">PDF entry to add</param>
        public void AddLinkToEntry(ProjectPDFEntry pdfEntry)
        {
            // Adding an entry already held does nothing.
            if (!linksToPdfEntries.Contains(pdfEntry))
                linksToPdfEntries.Add(pdfEntry);
        }


        /// <summary>
        /// Remove a PDF entry for for this category
        /// </summary>
        /// <param name="pdfEntry">PDF entry to remove</param>
        public void RemoveLinkToEntry(ProjectPDFEntry pdfEntry)
        {
            if (linksToPdfEntries.Contains(pdfEntry))
                linksToPdfEntries.Remove(pdfEntry);
        }


        /// <summary>
        /// Add new link for child category (create categories 'hierarchy' view)
        /// </summary>
        public void AddCategoryLink(Category category)
        {
            // Only a direct self-link is refused. Duplicates are ignored.
            if (category != this && !linksToOtherCategories.Contains(category))
                linksToOtherCategories.Add(category);
        }


        /// <summary>
        /// Remove child category link
        /// </summary>
        public void RemoveCategoryLink(Category category)
        {
            // Removing a category that isn't a child does nothing.
            if (linksToOtherCategories.Contains(category))
                linksToOtherCategories.Remove(category);
        }
    }
}
