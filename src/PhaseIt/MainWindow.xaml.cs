using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Navigation;

namespace PhaseIt
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		#region MEMBERS

		public EventHandler OnCreateProject;		// draw the root node of a new project
		public EventHandler OnDeserializeProject;	// show the entries, nodes, icons and links of a loaded project

		#endregion MEMBERS


		#region CONSTRUCTOR

		public MainWindow()
		{
			this.InitializeComponent();

			// PageConcept subscribes to the project events, so it is created before the start page shows
			this.PageConcept = new PageConcept(this);
			// Each completed navigation empties the back stack, so the Backspace key cannot return
			// to the start page or to a replaced PageConcept.
			this.frame.LoadCompleted += new LoadCompletedEventHandler(this.frame_LoadCompleted);
			this.frame.Navigate(new PageStart(this));
		}

		/// <summary>
		/// Forget the pages left behind, so that going back (Backspace) shows no former project
		/// </summary>
		private void frame_LoadCompleted(object sender, NavigationEventArgs e)
		{
			while (this.frame.CanGoBack)
				this.frame.RemoveBackEntry();
		}

		#endregion CONSTRUCTOR


		#region PROPERTIES

		public PageConcept PageConcept { get; protected set; }

		public Project ProjectData { get; protected set; }

		#endregion PROPERTIES


		#region PROJECT

		/// <summary>
		/// Create a new project in the project folder and draw its root node
		/// </summary>
		public void CreateNewProject(string projectFolderPath, string projectTitle)
		{
			this.ProjectData = new Project(projectFolderPath, projectTitle, "1.0.0");
			if (this.OnCreateProject != null)
				this.OnCreateProject.Invoke(this, null);
		}

		/// <summary>
		/// Save the project as projectFolderPath/projectTitle.phi
		/// </summary>
		public void SerializeProject(string projectFolderPath, string projectTitle)
		{
			// FileMode.Create overwrites an earlier save of the same title.
			using (FileStream stream = new FileStream(Path.Combine(projectFolderPath, projectTitle + ".phi"), FileMode.Create))
				new BinaryFormatter().Serialize(stream, this.ProjectData);
		}

		/// <summary>
		/// Load a project file, show it and list the PDFs that are missing
		/// </summary>
		public void DeserializeProject(string filePath)
		{
			// The binder makes Deserialize throw SerializationException on any type outside a
			// project. ProjectData is assigned only after Deserialize returns, so a refused file
			// leaves the open project as it was.
			using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				this.ProjectData = (Project)new BinaryFormatter { Binder = new ProjectFileBinder() }.Deserialize(stream);
			// The loaded project is shown first, so the missing-PDF message appears over the drawn
			// project.
			if (this.OnDeserializeProject != null)
				this.OnDeserializeProject.Invoke(this, null);

			// Returns null, not an empty list, when every PDF is still in place.
			List<string> missingFiles = this.ProjectData.CheckFileConsistency();
			if (missingFiles != null)
				MessageBox.Show(string.Join("\n", missingFiles), "Missing PDFs", MessageBoxButton.OK, MessageBoxImage.Exclamation);
		}

		/// <summary>
		/// Replace the open project by the one in the project file, on a new PageConcept
		/// </summary>
		public void ResetProject(string filePath)
		{
			// The handlers must be cleared before the new PageConcept subscribes in its
			// constructor. In the reverse order, its own handlers would be dropped and the old
			// page would redraw the loaded project.
			this.OnCreateProject = null;
			this.OnDeserializeProject = null;
			this.PageConcept = new PageConcept(this);
			this.DeserializeProject(filePath);
			this.frame.Navigate(this.PageConcept);
		}

		#endregion PROJECT
	}
}
