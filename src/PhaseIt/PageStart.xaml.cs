using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using WinForms = System.Windows.Forms; // for folder browser dialog

namespace PhaseIt
{
/// <summary>
/// Interaction logic for PageStart.xaml
/// </summary>
public partial class PageStart : Page
{
   #region DECLARATIONS

   // The mainWindow object that spawned this page GUI.
   private MainWindow mainWindow;
   // The full path of the project folder.
   private string projectFolderPath;
   // The full path of the project file (if chosen).
   private string projectFilePath; // a selected project file must not follow the project folder structure
   // A boolean variable to create a new project or open a project file.
   private bool createInsteadOfLoad;
   #endregion

   // The constructor.
   public PageStart(MainWindow mainWindow)
   {
      InitializeComponent();

      this.mainWindow = mainWindow;
      // The confirm button is normally disabled.
      buttonConfirm.IsEnabled = false;
      // The project files' reference is normally hidden.
      scrollViewerPhiFiles.Visibility = Visibility.Hidden;

   } // constructor


   #region EVENT HANDLERS -------------------------------------------------
   // This event handler method runs when the confirm button is clicked.
   private void buttonConfirm_Click(object sender, RoutedEventArgs e)
   {
      // Open or create a project and navigate forward when the Confirm button is clicked.
      if (createInsteadOfLoad == true) // there is no phi file in the chosen folder
         CreateNewProject(projectFolderPath);
      else
         LoadSelectedProjectFile(projectFilePath);

      // Go to the first project page (PageConcept).
      NavigationService.Navigate(mainWindow.PageConcept);

   } // buttonConfirm_Click()


   //! The following code is used to browse for an existing folder path.
   private void buttonBrowse_Click(object sender, RoutedEventArgs e)
   {
      // Open a folder browser dialog window to specify a path.
      WinForms.FolderBrowserDialog folderBrowserDialog = new WinForms.FolderBrowserDialog();
      folderBrowserDialog.Description = "Please select a folder with an existing project file, or create a new empty folder if you want to start a new project. In the second case your directory name will serve as project name.";
      // The result is ignored. On cancel, SelectedPath keeps its value, which is empty for a new
      // dialog, and the text box then reports "No folder selected.".
      folderBrowserDialog.ShowDialog();

      // Show the selected path to the project directory textbox
      // with the general context the path has.
      textBoxDirectory.Text = folderBrowserDialog.SelectedPath;
      // The code for the next if-else condition is found in textBoxDirectory_TextChanged method

   } // buttonBrowse_Click()


   // This event handler method gets invoked everytime the path text changes.
   private void textBoxDirectory_TextChanged(object sender, TextChangedEventArgs e)
   {
      // Reset fields.
      buttonConfirm.IsEnabled = false;
      // Everything is reset first, so a file picked in a previous folder can never be confirmed
      // for a new one.
      createInsteadOfLoad = true;
      scrollViewerPhiFiles.Content = null;
      scrollViewerPhiFiles.Visibility = Visibility.Hidden;
      projectFilePath = null;
      // Row height is 250 without the file list and 400 with it.
      rowPageGrid.Height = new GridLength(250);

      // Check the validity of the project folder path.
      if (CheckPathValidity(textBoxDirectory.Text))
      {
         // Create path
         projectFolderPath = Path.Combine(textBoxDirectory.Text);
         // Check for .phi files.
         string[] filesFound = CheckForProjectFiles(projectFolderPath);

         // start a new project
         if (filesFound.Length == 0) // no phi file found
         {
            createInsteadOfLoad = true;
            // Update user.
            buttonConfirm.Content = "Start!";
            buttonConfirm.IsEnabled = true;
            textBoxPhiFilesStatus.Text = "A new project will be created.";
         }

         // When one or more phi files are found within the chosen directory.
         else if (filesFound.Length >= 1)
         {
            rowPageGrid.Height = new GridLength(400);
            scrollViewerPhiFiles.Visibility = Visibility.Visible;

            // The load is not confirmable yet. projectFilePath is still null here, and Confirm
            // stays disabled until a file is clicked, so buttonConfirm_Click never loads a null
            // path.
            createInsteadOfLoad = false; // Because you want to load the project selected.
            // Update user
            buttonConfirm.Content = "Continue!";
            buttonConfirm.IsEnabled = false; // for now, until the file is chosen.
            ShowProjectFiles(filesFound);
            textBoxPhiFilesStatus.Text = "Please choose a project to load.";
         }

      } // if path valid
      else // path not valid, reset the fields
         textBoxPhiFilesStatus.Text = "";

   } // textBoxDirectory_TextChanged()


   //! Get phi file name and piece it to the selected path by user.
   private void textBlockPhiFiles_MouseDown(object sender, RoutedEventArgs e)
   {
      // Change background of selected file.
      TextBlock textBlock = (TextBlock)sender;
      // Holds because ShowProjectFiles puts each TextBlock directly into one StackPanel holding
      // only TextBlocks. The foreach cast below relies on the same fact.
      StackPanel parentStackPanel = (StackPanel)textBlock.Parent;
      
      // Reset background of other files.
      foreach (TextBlock tb in parentStackPanel.Children)
         tb.Background = null;
      textBlock.Background = Brushes.OrangeRed; // for selected file

      // Complete the path to the file (here refers to a project file).
      projectFilePath = Path.Combine(projectFolderPath, textBlock.Text);
      buttonConfirm.IsEnabled = true;

   } // textBlockPhiFiles_MouseDown()
   #endregion EVENT HANDLERS ----------------------------------------------


   #region HELPER METHODS -------------------------------------------------
   /// <summary>
   /// Besides returning the result, this writes the status line for every outcome.
   /// </summary>
   private bool CheckPathValidity(string path)
   {
      // No folder is selected?
      if (string.IsNullOrEmpty(path))
      {
         textBoxCreationStatus.Text = "No folder selected.";            // give a warning textblock
         return false;
      }
      // If the user set an actual path...
      else if (Directory.Exists(path))
      {
         textBoxCreationStatus.Text = "Project folder selected.";    // give a success textblock
         return true;
      }
      else // if a path with literals and numbers was given
      {
         textBoxCreationStatus.Text = "Invalid folder path.";
         return false;
      }

   } // CheckPathValidity()


   // Gets called every time something is typed in the path textbox.
   private string[] CheckForProjectFiles(string directoryPath)
   {
      // Find project files.
      return Directory.GetFiles(directoryPath, "*.phi"); // search criteria with .phi

   } // CheckForProjectFiles()


   private string ChooseFromExistingProjects(int id, string[] projects)
   {
      // Get file path of matching project id.
      return projects[id];

   } // ChooseFromExistingProjects()


   private void CreateNewProject(string directoryPath)
   {
      // Create new project from user input.
      // Get project title.
      string[] path = directoryPath.Split(Path.DirectorySeparatorChar); // split the path
      // Recognize the last text after the path split, discard empty strings.
      string projectTitle = null;
      // Scanning from the end skips the empty piece left by a trailing separator. For example,
      // "C:\Docs\Thesis\" splits into {"C:", "Docs", "Thesis", ""} and gives "Thesis".
      // projectTitle stays null only if every piece is blank.
      for (int i = path.Length - 1; i >= 0; i--)
      {
         // If the string on this position is not empty, this is the folder name.
         if (!string.IsNullOrWhiteSpace(path[i]))
         {
            projectTitle = path[i];
            break; // Break the loop.
         }
      }

      // Create a folder for the PDFs within the project folder.
      // The pdf folder: projectFolderPath + rootPDFFolderName
      string pdfFolderName = projectTitle + "_PDFs";
      string pdfFolderPath = Path.Combine(directoryPath, pdfFolderName); 
      
      // The project is created and OnCreateProject raised before the PDF folder exists.
      // CreateDirectory does nothing if the folder is already there.
      mainWindow.CreateNewProject(directoryPath, projectTitle); // Create the project.

      Directory.CreateDirectory(pdfFolderPath);

   } // CreateNewProject()


   // Load an existing project file by deserializng it.
   private void LoadSelectedProjectFile(string filePath)
   {
      // Start the project based on the information found on the project file
      // by deserializing it. The project is already initialized within this method.
      mainWindow.DeserializeProject(filePath);

   } // LoadSelectedProjectFile()


   private void ShowProjectFiles(string[] projectFilePaths)
   {
      StackPanel stackPanel = new StackPanel();
      stackPanel.Orientation = Orientation.Vertical;
      // Longer lists scroll inside the scroll viewer instead of growing the page.
      stackPanel.MaxHeight = 150;

      // Display project files within the scrollviewer.
      foreach (string projectName in projectFilePaths)
      {
         TextBlock textBlock = new TextBlock();
         textBlock.Foreground = Brushes.White;
         textBlock.FontSize = 14;
         textBlock.FontWeight = FontWeights.Medium;
         textBlock.Margin = new Thickness(5, 3, 0, 0);
         textBlock.Text = Path.GetFileName(projectName);
         // Every entry shares one handler, which finds the clicked block through sender.
         textBlock.MouseDown += textBlockPhiFiles_MouseDown;
         stackPanel.Children.Add(textBlock);
      }
      scrollViewerPhiFiles.Content = stackPanel;

   } // ShowProjectFiles()
   #endregion HELPER METHODS ----------------------------------------------

} // class
} // namespace
