using System;
using System.Collections.Generic;
using System.Windows;

namespace PhaseIt
{
/// <summary>
/// Serializable, so every field is persisted with the project, including the PDF list and the root
/// category.
/// </summary>
[Serializable]
public class Project
{
   #region PROPERTIES -----------------------------------------------------
   public Category ProjectCategory;

   private List<ProjectPDFEntry> projectPDFs = new List<ProjectPDFEntry>();

   // this is an entry in the databse and allows traceability to the folder where any files pertaining to the project are saved
   public string projectFolderPath
   {
      get;
      protected set;
   }

   // this is a property that is stored within ProjectPOC and is created by the user
   public string projectTitle
   {
      get;
      protected set;
   }

   /// <summary>
   /// Returns the live list rather than a copy, so callers that add to it directly bypass the
   /// duplicate check in AddProjectPDFs.
   /// </summary>
   public List<ProjectPDFEntry> ProjectPDFs
   {
      get
      {
         return projectPDFs;
      }
   }

   public string Version
   {
      get;
      protected set;
   }
   #endregion


   #region CONSTRUCTORS ---------------------------------------------------
   // when a project is created from "scratch" -- not importing an existing project
   public Project(string projectFolderPath, string projectTitle, string version)
   {
      this.projectFolderPath = projectFolderPath;
      this.projectTitle = projectTitle;
      this.Version = version;
      // The root category takes the project title at creation time and is placed at a fixed canvas
      // point.
      ProjectCategory = new Category(projectTitle, new System.Windows.Point(3825, 2100));

   } // Project() nondeserializer ctor

   #endregion CONSTRUCTORS


   #region PDF UI MODIFIERS -----------------------------------------------
   /// <summary>
   /// Entries already in the list, as judged by Contains, are ignored, so adding the same entry
   /// twice leaves one copy.
   /// </summary>
   public void AddProjectPDFs(ProjectPDFEntry pdfEntry)
   {
      if (!projectPDFs.Contains(pdfEntry))
         projectPDFs.Add(pdfEntry); // add a project PDF to the current project
   }

   public void RemoveProjectPDFs(ProjectPDFEntry pdfEntry)
   {
      if (projectPDFs.Contains(pdfEntry))
         projectPDFs.Remove(pdfEntry); // remove a project PDF from the current project
   }
   #endregion


   // this is just for displaying purposes since the relative path to is is the portion that is universal and immutable
   public List<string> CheckFileConsistency()
   {
      // Stays null when no file is missing or the project has no PDFs, so callers must check for
      // null rather than an empty list.
      List<string> missingFiles = null;
      foreach (ProjectPDFEntry pdfEntry in ProjectPDFs)
      {
         if (!pdfEntry.PDFFileExists())
         {
            if (missingFiles == null)
               missingFiles = new List<string>();
            missingFiles.Add(pdfEntry.ToString() + " has been removed or renamed.");
         }
      }

      return missingFiles;

   } // CheckFileConsistency()


   #region REGULAR METHODS ------------------------------------------------
   // Method to update PDF Title, Authors; specifically, when changes arrive from the Page PDFs descriptions wrappanel
   public void ChangeEntryTitle(ProjectPDFEntry pdfEntry, string title)
   {
      // Only an entry held by this project is changed; an entry not in the list is left untouched.
      foreach (ProjectPDFEntry pdf in ProjectPDFs)
      {
         if (pdf == pdfEntry)
            pdf.ChangeTitle(title);
      }
   } // ChangeEntryTitle()


   public void ChangeEntryAuthors(ProjectPDFEntry pdfEntry, string authors)
   {
      foreach (ProjectPDFEntry pdf in ProjectPDFs)
      {
         if (pdf == pdfEntry)
            pdf.ChangeAuthors(authors);
      }

   } // ChangeEntryAuthors()

   /// <summary>
   /// An int is widened to int? here, so a year cannot be cleared through this method.
   /// </summary>
   public void ChangeEntryPublishingYear(ProjectPDFEntry pdfEntry, int year)
   {
      foreach (ProjectPDFEntry pdf in ProjectPDFs)
      {
         if (pdf == pdfEntry)
            pdf.ChangePublishingYear(year);
      }

   } // ChangeEntryPublishingYear()

   // Selecting a method locates a file (during the add PDF method).
   public void ChangeProjectFolderPath(string folderPath)
   {
      // Only the project path changes; each entry's FilePath keeps its old value.
      projectFolderPath = folderPath;

   } // ChangeProjectFolderPath()


   public void ChangeVersion(string version)
   {
      Version = version;

   } // ChangeVersion()
   #endregion REGULAR METHODS
} // class Project
} // namespace
