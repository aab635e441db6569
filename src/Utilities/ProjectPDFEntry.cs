using System;
using System.Windows;

namespace PhaseIt
{
/// <summary>
/// The change handler is NonSerialized, so subscribers are not saved and the handler is null after
/// loading.
/// </summary>
[Serializable]
public class ProjectPDFEntry : DataInstance
{
   // Declarations.
   [NonSerialized]
   public EventHandler HasCanvasIcon_Changed;

   #region PROPERTIES -----------------------------------------------------
   // the GIVEN filename is saved as the title, the relative path to the pdf locates its file
   // the rootproject folder path contains the absolute path to the root project folder
   public string FileName { get; protected set; }

   public string FilePath { get; protected set; }

   public bool HasCanvasIcon { get; protected set; }

   public string Title { get; protected set; }

   /// <summary>
   /// Null means no publishing year has been set.
   /// </summary>
   public int? PublishingYear { get; protected set; }

   public string Authors { get; protected set; }

   public DateTime CreationDate { get; protected set; }

   public Category ParentCategory { get; set; }

   #endregion


   #region CONSTRUCTORS ---------------------------------------------------
   // this PDF file MUST exist
   // when a file is chosen through the open file dialog, fileName MUST be set and passed
   public ProjectPDFEntry(string fileName, string filePath)
   {
      FileName = fileName;
      FilePath = filePath;

      CreationDate = DateTime.Now;

   } // default ctor
   #endregion


   #region OPERATIONS -----------------------------------------------------
   // this method is helpful since the search and populate method of the descriptions wrap panel may find missing pdfs
   // (if exist) and not populate the key feild Title, and mentioning that file will lead to a crash due to nulls
   public bool PDFFileExists()
   {
      // File.Exists also returns false for a null, empty or invalid path, or one the process
      // cannot access.
      if (System.IO.File.Exists(FilePath))
         return true; // if true, allow setting of getting the title attribute of a pdf in the wrappanel

      return false;
   }


   public override string ToString()
   {
      // A null FileName formats as an empty string.
      return string.Format("{0}", FileName);
   }
   #endregion


   public void ChangeTitle(string title)
   {
      Title = title;
   } // ChangeTitle()


   public void ChangeAuthors(string authors)
   {
      Authors = authors;
   } // ChangeAuthors()

   public void ChangePublishingYear(int? year)
   {
      PublishingYear = year;
   }
   /// <summary>
   /// The event fires on every call, even when the value is unchanged.
   /// </summary>
   public void HasIconOnCanvas(bool iconExists)
   {
      HasCanvasIcon = iconExists;

      // Handlers receive null event args, so they must not read them.
      if (HasCanvasIcon_Changed != null)
         HasCanvasIcon_Changed(this, null);
   }


   /// <summary>
   /// FileName is not updated to match the new path.
   /// </summary>
   public void ChangeFilePath(string filePath)
   {
      FilePath = filePath;
   }

} // class ProjectPDFEntry
} // namespace
