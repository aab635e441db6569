/*
 * Drives a WPF page that pairs a literature panel of PDF entry boxes with a zoomable concept
 * canvas. On the canvas, categories are drawn as a tree of nodes, and PDF entries can be placed as
 * icons and linked to categories. PDFs dropped from the file explorer are copied into the
 * project's PDF folder, registered in MainWindow.ProjectData and shown as entry boxes; entries
 * dragged onto the canvas become icons. The list entryBoxes and the dictionaries
 * categoriesOnCanvas and entriesOnCanvas keep the page in step with the project data. After a
 * load, the OnDeserializeProject handlers run in subscription order: boxes, nodes, icons, then
 * links, because each step looks up what the previous one drew. Selection is mirrored between a
 * box and its icon, and moving a node drags its descendants and linked icons through event
 * subscriptions that deletion must undo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;

namespace PhaseIt
{
	/// <summary>
	/// Interaction logic for PageConcept.xaml
	/// </summary>
	public partial class PageConcept : System.Windows.Controls.Page
	{
		#region MEMBERS

		/// <summary>
		/// Starts true, so the panel begins pinned and the mouse enter/leave handlers leave its
		/// width alone until the open rectangle is clicked.
		/// </summary>
		private bool literaturePanelFixed = true;
		private MainWindow mainWindow;
		/// <summary>
		/// Entry boxes in display order; the sort handlers reorder this list and ShowEntries
		/// rebuilds the panel from it.
		/// </summary>
		private List<EntryBox> entryBoxes;
		/// <summary>
		/// Category to its drawn node; a category already here is never redrawn by
		/// CreateCategoryNodes, and most code here indexes this dictionary directly, so a category
		/// must be drawn before its children, links or deletion are handled.
		/// </summary>
		private Dictionary<Category, CategoryNode> categoriesOnCanvas = new Dictionary<Category, CategoryNode>();
		/// <summary>
		/// PDF entry to its canvas icon; each entry has at most one key here, which is how a second
		/// drop of the same entry is ignored.
		/// </summary>
		private Dictionary<ProjectPDFEntry, EntryCanvasIcon> entriesOnCanvas = new Dictionary<ProjectPDFEntry, EntryCanvasIcon>();
		/// <summary>
		/// Shared helpers that category nodes and entry icons call through their OnCreateNewElement
		/// events; the helpers' own OnCreateNewElement events trigger a redraw of nodes or of links
		/// respectively.
		/// </summary>
		public GhostNode ghostNode;
		public GhostLink ghostLink;

		#endregion MEMBERS


		#region CONSTRUCTOR

		/// <summary>
		/// Wires every handler once; the deserialization handlers must keep this subscription
		/// order, because the event calls them in that order and icons need entry boxes to pair
		/// with, while links need both nodes and icons.
		/// </summary>
		public PageConcept(MainWindow mainWindow)
		{
			this.InitializeComponent();
			this.MainWindow = mainWindow;
			this.entryBoxes = new List<EntryBox>();

			// Setup event handlers for automatic narrowing/widening of the
			// literature panel
			this.RectangleOpenChangeColor(this.literaturePanelFixed);
			// Clicking the rectangle toggles pinning; hovering, right-clicking and double-clicking
			// the panel move its width between 50, 200 and 600 pixels.
			this.rectangleOpen.MouseLeftButtonDown += new MouseButtonEventHandler(this.OnRectangleOpen_MouseLeftButtonDown);
			this.dockpanelLiteratureList.MouseEnter += new MouseEventHandler(OnDockpanelLiteratureList_MouseEnter);
			this.dockpanelLiteratureList.MouseLeave += new MouseEventHandler(OnDockpanelLiteratureList_MouseLeave);
			this.dockpanelLiteratureList.MouseRightButtonDown += new MouseButtonEventHandler(OnDockpanelLiteratureList_MouseRightButtonDown);
			this.dockpanelLiteratureList.MouseLeftButtonDown += new MouseButtonEventHandler(OnDockpanelLiteratureList_MouseLeftButtonDown);
			this.dockpanelLiteratureList.DragOver += new System.Windows.DragEventHandler(dockpanelLiteratureList_OnDragOver);

			// Event handlers for after the project has been loaded or the project has been created
			mainWindow.OnDeserializeProject += this.PageConcept_AddEntryBoxesAfterDeserialization;
			// Nodes are drawn before icons and links because CreateEntryLinks indexes both
			// categoriesOnCanvas and entriesOnCanvas for every linked category and entry.
			mainWindow.OnDeserializeProject += this.PageConcept_DrawNodes;
			mainWindow.OnDeserializeProject += this.PageConcept_DrawEntryIcons;
			mainWindow.OnDeserializeProject += this.PageConcept_DrawEntryLinks;
			// A newly created project gets only its category tree drawn, as it has no entries yet.
			mainWindow.OnCreateProject += this.PageConcept_DrawNodes;

			// Event handlers for dragging and dropping
			this.canvasConcept.DragOver += new System.Windows.DragEventHandler(this.canvasConcept_OnDragOver);
			this.canvasConcept.Drop += new System.Windows.DragEventHandler(this.canvasConcept_OnDrop);

			// Setup ghostNode
			this.ghostNode = new GhostNode(new Point(0, 0), this.canvasConcept, this);
			// When the ghost node creates a category, the tree walk draws just the categories not
			// yet on the canvas.
			this.ghostNode.OnCreateNewElement += this.PageConcept_DrawNodes;

			// Setup ghostLink
			this.ghostLink = new GhostLink(new Point(0, 0), this.canvasConcept, this);
			// When the ghost link creates a link, AddPdfToCategory and CreateEntryLinks draw the
			// new connector.
			this.ghostLink.OnCreateNewElement += this.PageConcept_DrawEntryLinks;

			this.Chute.MouseLeftButtonDown += this.ShowAboutBox;

			// Starts the canvas at its default zoom and pan, the same state the reset-view button
			// restores.
			this.zoomBorder.Reset();
		}

		#endregion CONSTRUCTOR


		#region PROPERTIES

		public MainWindow MainWindow
		{
			get { return this.mainWindow; }
			protected set { this.mainWindow = value; }
		}

		/// <summary>
		/// Reading this property is not free of side effects: each get flips literaturePanelFixed
		/// and returns the new value, so a read while true gives false and the next read gives true
		/// again.
		/// </summary>
		public bool LiteraturePanelFixed
		{
			get
			{
				if (this.literaturePanelFixed == true)
				{
					this.literaturePanelFixed = false;
					return false;
				}
				else
				{
					this.literaturePanelFixed = true;
					return true;
				}
			}
		}

		#endregion PROPERTIES


		#region FIXING THE LITERATURE LIST IN WIDENED VIEW

		/// <summary>
		/// Controls the fixing of the literature panel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnRectangleOpen_MouseLeftButtonDown(object sender, RoutedEventArgs e)
		{
			// The condition reads LiteraturePanelFixed, which flips the state; both branches then
			// recolor from the already-flipped field, so one click toggles pinning and its color
			// exactly once.
			if (this.LiteraturePanelFixed == true)
			{
				this.RectangleOpenChangeColor(this.literaturePanelFixed);
			}
			else
			{
				this.RectangleOpenChangeColor(this.literaturePanelFixed);
			}
		}

		#endregion FIXING THE LITERATURE LIST IN WIDENED VIEW


		#region EXPANDING/CONTRACTING THE LITERATURE LIST

		private void OnDockpanelLiteratureList_MouseEnter(object sender, RoutedEventArgs e)
		{
			// Only an unpinned panel at exactly 50 widens on hover; a panel already widened to 600
			// by a double-click is left as is.
			if (this.literaturePanelFixed == false)
			{
				if (this.columnLiteraturePanel.Width.Value == 50)
				{
					this.columnLiteraturePanel.Width = new System.Windows.GridLength(200);
				}
			}
		}

		private void OnDockpanelLiteratureList_MouseLeave(object sender, RoutedEventArgs e)
		{
			// Collapses only from exactly 200, so a panel widened to 600 by a double-click stays
			// wide when the mouse leaves.
			if (this.literaturePanelFixed == false)
			{
				if (this.columnLiteraturePanel.Width.Value == 200)
				{
					this.columnLiteraturePanel.Width = new System.Windows.GridLength(50);
				}
			}
		}
		
		private void OnDockpanelLiteratureList_MouseRightButtonDown(object sender, RoutedEventArgs e)
		{
			// Right-click toggles whether pinned or not: any width below 200 goes to 200, and 200
			// or more, including 600, goes back to 50.
			if (this.columnLiteraturePanel.Width.Value < 200)
			{
				this.columnLiteraturePanel.Width = new System.Windows.GridLength(200);
			}
			else if (this.columnLiteraturePanel.Width.Value >= 50)
			{
				this.columnLiteraturePanel.Width = new System.Windows.GridLength(50);
			}
		}

		private void OnDockpanelLiteratureList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// A double-click widens to 600; panels already at 600 or wider are not changed.
			if (e.ClickCount == 2)
			{
				if (this.columnLiteraturePanel.Width.Value < 600)
				{
					this.columnLiteraturePanel.Width = new System.Windows.GridLength(600);
				}
			}
		}

		#endregion EXPANDING/CONTRACTING THE LITERATURE LIST


		#region ADDING ENTRIES

		// to enable the dropping of pdf files from the file explorer
		private void dockpanelLiteratureList_OnDragOver(object sender, System.Windows.DragEventArgs e)
		{
			// Refuses the drop by default and allows a copy only for file-explorer drops; marking
			// it handled keeps another handler from changing the effect.
			e.Effects = System.Windows.DragDropEffects.None;
			if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
			{
				e.Effects = System.Windows.DragDropEffects.Copy;
			}
			e.Handled = true;
		}

		private void dockpanelLiteratureList_Drop(object sender, System.Windows.DragEventArgs e)
		{
			// Drops reported with a GroupBox as sender are ignored; only drops on the panel itself
			// import files.
			if (!(sender is System.Windows.Controls.GroupBox))
			{
				if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
				{
					// Files that are dropped into the bar
					string[] files = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop);
					// New entries are only added to entryBoxes, so ShowEntries must follow to put
					// them into the stack panel.
					this.ProcessDroppedPdf(files);
					this.ShowEntries();
				}
			}
		}

		/// <summary>
		/// Runs first among the deserialization handlers so that CreateEntryIcons later finds an
		/// entry box for each icon to pair selection with.
		/// </summary>
		public void PageConcept_AddEntryBoxesAfterDeserialization(object sender, EventArgs e)
		{
			// Create a PDF entry box for every PDF object in the mainwindow project
			foreach (ProjectPDFEntry pdfEntry in this.MainWindow.ProjectData.ProjectPDFs)
			{
				this.AddEntryBoxToList(pdfEntry);  // attaches the deserialized pdfEntry object to the pdflist
			}
			this.ShowEntries();
		}

		#endregion ADDING ENTRIES


		#region MENU BUTTONS

		/// <summary>
		/// The view is reset on press; the release handler does nothing.
		/// </summary>
		private void buttonResetView_MouseDown(object sender, MouseButtonEventArgs e)
		{
			this.zoomBorder.Reset();
		}

		private void buttonResetView_MouseUp(object sender, MouseButtonEventArgs e)
		{
		}

		private void buttonResetView_MouseEnter(object sender, MouseEventArgs e)
		{
			// Hover nudges the position icon from (20, 5) to (5, 2); leaving puts it back.
			Canvas.SetLeft(this.borderPositionIcon, 5);
			Canvas.SetTop(this.borderPositionIcon, 2);
		}

		private void buttonResetView_MouseLeave(object sender, MouseEventArgs e)
		{
			Canvas.SetLeft(this.borderPositionIcon, 20);
			Canvas.SetTop(this.borderPositionIcon, 5);
		}

		/// <summary>
		/// Press shows a lighter gradient; the release handler restores the dark one and does the
		/// actual save.
		/// </summary>
		private void buttonSaveProject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			LinearGradientBrush gradientBrush = new LinearGradientBrush();
			GradientStopCollection gradientStopCollection = new GradientStopCollection();
			gradientStopCollection.Add(new GradientStop(Colors.LightSteelBlue, 0.3));
			gradientStopCollection.Add(new GradientStop(Colors.SteelBlue, 0.8));
			gradientBrush.GradientStops = gradientStopCollection;
			this.buttonSaveProject.Background = gradientBrush;
		}

		private void buttonSaveProject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			LinearGradientBrush gradientBrush = new LinearGradientBrush();
			GradientStopCollection gradientStopCollection = new GradientStopCollection();
			gradientStopCollection.Add(new GradientStop(Colors.SlateGray, 0.3));
			gradientStopCollection.Add(new GradientStop(Colors.DarkSlateGray, 0.8));
			gradientBrush.GradientStops = gradientStopCollection;
			this.buttonSaveProject.Background = gradientBrush;
			// Saves to the folder and title held in the project data, the same pair
			// ProcessDroppedPdf uses to build the PDF folder path.
			this.MainWindow.SerializeProject(this.MainWindow.ProjectData.projectFolderPath, this.MainWindow.ProjectData.projectTitle);
		}

		private void buttonLoadProject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			LinearGradientBrush gradientBrush = new LinearGradientBrush();
			GradientStopCollection gradientStopCollection = new GradientStopCollection();
			gradientStopCollection.Add(new GradientStop(Colors.LightSteelBlue, 0.3));
			gradientStopCollection.Add(new GradientStop(Colors.SteelBlue, 0.8));
			gradientBrush.GradientStops = gradientStopCollection;
			this.buttonLoadProject.Background = gradientBrush;
		}

		private void buttonLoadProject_MouseButtonUp(object sender, MouseButtonEventArgs e)
		{
			LinearGradientBrush gradientBrush = new LinearGradientBrush();
			GradientStopCollection gradientStopCollection = new GradientStopCollection();
			gradientStopCollection.Add(new GradientStop(Colors.SlateGray, 0.3));
			gradientStopCollection.Add(new GradientStop(Colors.DarkSlateGray, 0.8));
			gradientBrush.GradientStops = gradientStopCollection;
			this.buttonLoadProject.Background = gradientBrush;

			System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
			openFileDialog.DefaultExt = ".phi";
			openFileDialog.Filter = "PhaseIt files (.phi)|*.phi";
			openFileDialog.Multiselect = false;
			openFileDialog.CheckFileExists = true;
			// Cancelling the dialog leaves the current project untouched; only a confirmed .phi
			// path is handed to ResetProject.
			if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this.MainWindow.ResetProject(openFileDialog.FileName);
			}
		}

		#endregion MENU BUTTONS


		#region NODES

		/// <summary>
		/// Shared entry point for create, load and ghost-node events; the walk only adds categories
		/// missing from the canvas.
		/// </summary>
		private void PageConcept_DrawNodes(object sender, EventArgs e)
		{
			this.InitializeNodes();
		}

		private void canvasConcept_OnDragOver(object sender, System.Windows.DragEventArgs e)
		{
			e.Effects = System.Windows.DragDropEffects.None;
			// Accepts, as a link effect, only drags carrying data under the "Entry" format, which
			// the drop handler casts to ProjectPDFEntry.
			if (e.Data.GetDataPresent("Entry"))
			{
				e.Effects = System.Windows.DragDropEffects.Link;
			}
			e.Handled = true;
		}

		private void canvasConcept_OnDrop(object sender, System.Windows.DragEventArgs e)
		{
			if (e.Data.GetDataPresent("Entry"))
			{
				ProjectPDFEntry dataObject = (ProjectPDFEntry)e.Data.GetData("Entry");  // get data from the drop data object
				// An entry already mapped to an icon is ignored, so each entry gets at most one
				// icon.
				if (!entriesOnCanvas.ContainsKey(dataObject)) // if the icon is not yet on the canvas...
				{
					// Example: a drop at (100, 80) stores (87.5, 67.5) as the icon position.
					Point positionDrop = e.GetPosition(this.canvasConcept); // get the position of the mouse cursor
					positionDrop.X -= 12.5;  // shift the drawn icon 12.5 pixels to the left
					positionDrop.Y -= 12.5;  // and 12.5 pixels upwards

					// Mark PDF object as having an icon on the canvas and save the icon's position
					dataObject.HasIconOnCanvas(true);
					// CreateEntryIcons finds this entry through its canvas-icon flag and stored
					// position rather than being passed the entry.
					dataObject.CanvasIconPosition = positionDrop;
					this.CreateEntryIcons(); // call the function for icon creation
				}
			}
		}

		private void PageConcept_DrawEntryIcons(object sender, EventArgs e)
		{
			this.CreateEntryIcons();
		}

		private void PageConcept_DrawEntryLinks(object sender, EventArgs e)
		{
			// Links are registered with the categories before connectors are drawn, since
			// CreateEntryLinks reads each category's LinksToPdfEntries.
			this.AddPdfToCategory();
			this.CreateEntryLinks();
		}

		private void SelectGroupbox(object sender, EventArgs e)
		{
			// Deselects every other box and the icons of those boxes; the sender's own icon is
			// selected through the subscriptions made in CreateEntryIcons.
			EntryBox sentEntryBox = sender as EntryBox;
			foreach (EntryBox entryBox in this.entryBoxes)
			{
				if (entryBox != sentEntryBox)
				{
					entryBox.Deselect();
					if (this.entriesOnCanvas.ContainsKey(entryBox.PdfEntry))
						this.entriesOnCanvas[entryBox.PdfEntry].Deselect();
				}
			}
		}

		private void SelectEntryIcon(object sender, EventArgs e)
		{
			// Mirror of SelectGroupbox: every other icon, and every box whose entry is not this
			// icon's entry, is deselected.
			EntryCanvasIcon sentEntryIcon = sender as EntryCanvasIcon;
			foreach (EntryCanvasIcon entryCanvasIcon in this.entriesOnCanvas.Values)
				if (entryCanvasIcon != sentEntryIcon) entryCanvasIcon.Deselect();
			foreach (EntryBox entryBox in this.entryBoxes)
				if (entryBox.PdfEntry != (sentEntryIcon.DataInstance as ProjectPDFEntry)) entryBox.Deselect();
		}

		private void DeletePdfEntry(object sender, EventArgs e)
		{
			// Raised by an entry box's OnDeletion, with the box itself as sender.
			EntryBox entryBox = sender as EntryBox;
			this.DeletePdf(entryBox);
		}

		private void ShowAboutBox(object sender, MouseButtonEventArgs e)
		{
			System.Windows.MessageBox.Show(
				"PhaseIt (1.0.0) Copyright (C) 2015  Alex Sample\n\nThis program comes with ABSOLUTELY NO WARRANTY.\nThis is free software, and you are welcome to redistribute it under GNU GPL conditions.\n", "About", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Question);
		}

		#endregion NODES


		#region MISC HELPERS

		/// <summary>
		/// Change the rectangleOpen fill depending on the open/closed state
		/// </summary>
		/// <param name="panelFixed">bool. If true, the rectangle gets a "fixed" color.</param>
		private void RectangleOpenChangeColor(bool panelFixed)
		{
			// Pinned uses a cyan-to-slate gradient; unpinned uses a steel-blue and dark-slate one.
			if (panelFixed == true)
			{
				LinearGradientBrush gradientBrush = new LinearGradientBrush();
				GradientStopCollection gradientStopCollection = new GradientStopCollection();
				gradientStopCollection.Add(new GradientStop(Colors.LightCyan, 0.3));
				gradientStopCollection.Add(new GradientStop(Colors.LightSlateGray, 0.8));
				gradientBrush.GradientStops = gradientStopCollection;
				this.rectangleOpen.Fill = gradientBrush;
			}
			else
			{
				LinearGradientBrush gradientBrush = new LinearGradientBrush();
				GradientStopCollection gradientStopCollection = new GradientStopCollection();
				gradientStopCollection.Add(new GradientStop(Colors.LightSteelBlue, 0.7));
				gradientStopCollection.Add(new GradientStop(Colors.DarkSlateGray, 0.5));
				gradientBrush.GradientStops = gradientStopCollection;
				this.rectangleOpen.Fill = gradientBrush;
			}
		}

		/// <summary>
		/// Receives the PDF files that are to be added to the literature list
		/// (dragged from explorer), handles their copying etc.
		/// </summary>
		/// <param name="files"></param>
		private void ProcessDroppedPdf(string[] files)
		{
			// Files are handled one at a time, so one drop can mix added, restored and rejected
			// files, each with its own message.
			for (int i = 0; i < files.Length; i++)
			{
				// The extension test is an exact string comparison, so files ending in ".PDF" or
				// other non-pdf extensions are skipped without a message.
				if (System.IO.Path.GetExtension(files[i]) == ".pdf")
				{
					string newFileName = System.IO.Path.GetFileName(files[i]);
					// The target is the project folder, then a subfolder named after the title
					// plus "_PDFs", then the file name; for title "Thesis" and file "a.pdf" that
					// ends in Thesis_PDFs\a.pdf.
					string newFilePath = System.IO.Path.Combine(
						this.MainWindow.ProjectData.projectFolderPath,
						this.MainWindow.ProjectData.projectTitle + "_PDFs",
						newFileName);

					// Two options: The target path contains no file, or it contains a file
					if (!(System.IO.File.Exists(newFilePath)) & !(this.ProjectContainsFile(newFilePath)))
					{
						// if there is no file in the target path, then copy it automatically
						// (we have already checked, that the dropped file name
						// is unique in the project's PDF list!)
						System.IO.File.Copy(files[i], newFilePath, true);
						// New file and new entry: the project data, the panel list and the saved
						// project file are all updated, once per file.
						ProjectPDFEntry projectPDFEntry = new ProjectPDFEntry(newFileName, newFilePath);  // Create a new PDF object
						this.MainWindow.ProjectData.AddProjectPDFs(projectPDFEntry); // Add the new object to the project data
						this.AddEntryBoxToList(projectPDFEntry);	// And to the Literature panel
						this.MainWindow.SerializeProject(this.MainWindow.ProjectData.projectFolderPath, this.MainWindow.ProjectData.projectTitle);
					}
					else if (!(System.IO.File.Exists(newFilePath)) & this.ProjectContainsFile(newFilePath))
					{
						// if there is no file in the target path, yet the PhaseIt project contains it nevertheless,
						// then just copy it to the target path!
						// This might be the case if, e.g., the user deleted the file from the project's PDF folder
						System.IO.File.Copy(files[i], newFilePath, true);
						// Entry already known but its file missing: the file is copied back and no
						// new entry is created.
						System.Windows.MessageBox.Show(
							String.Format("{0} has been associated with its existing entry and copied into your project's PDF folder.", newFileName),
							"Added missing PDF!", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
					}
					else if (System.IO.File.Exists(newFilePath) & !this.ProjectContainsFile(newFilePath))
					{
						// if the target path contains a file, but the PhaseIt project does not contain it, then warn the user!
						System.Windows.MessageBox.Show(
							String.Format("A file with the same name already exists in your project's PDF folder. Please remove it manually, if you want to add {0} to your project.", newFileName),
							"Phantom file detected!", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
					}
					else // if the target path contains a file, which is already in the PhaseIt project, no need to do anything
						System.Windows.MessageBox.Show(
							String.Format("{0} has already been added to the project. It will not be copied.", newFileName),
							"Copying Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
				}
			}
		}


		/// <summary>
		/// Matches by exact FilePath string, so the same file written as a different path string
		/// counts as absent.
		/// </summary>
		private bool ProjectContainsFile(string filePath)
		{
			foreach (ProjectPDFEntry pdfEntry in this.MainWindow.ProjectData.ProjectPDFs)
			{
				if (pdfEntry.FilePath == filePath)
				{
					return true;
				}
			}
			return false;
		}

		#endregion MISC HELPERS


		// Boxes to be shown in the literature items panel
		public void ShowEntries()
		{
			// Adds only boxes not yet in the stack panel, in entryBoxes order; the sort handlers
			// clear the panel first so every box is re-added in the new order.
			if (this.entryBoxes != null)
			{
				foreach (EntryBox entryBox in this.entryBoxes)
				{
					if (!this.stackPanelEntries.Children.Contains(entryBox))
						this.stackPanelEntries.Children.Add(entryBox);
				}
			}
		}

		private void AddEntryBoxToList(ProjectPDFEntry pdfEntry)
		{
			// creates entrybox with parameters
			EntryBox entryBox = new EntryBox(pdfEntry);
			// The page listens for deletion and selection on every box it creates.
			entryBox.OnDeletion += new EventHandler(this.DeletePdfEntry);
			entryBox.OnSelection += new EventHandler(this.SelectGroupbox);
			this.entryBoxes.Add(entryBox);
		}

		/// <summary>
		/// Starts the tree walk at the project's root category at depth 0 with no parent, connector
		/// or ancestor list.
		/// </summary>
		private void InitializeNodes()
		{
			// Draw all category nodes
			this.CreateCategoryNodes(this.MainWindow.ProjectData.ProjectCategory, null, 0, null, null);
		}

		/// <summary>
		/// Depth-first walk that draws each category not yet on the canvas, connects it to its
		/// parent node and subscribes it to the move events of all its ancestors. parentsParents is
		/// one list shared by the whole walk: each call appends its parent and trims the list to
		/// its first currentDepth entries, which are exactly the ancestors on the current path.
		/// </summary>
		private void CreateCategoryNodes(Category startCategory, Category parentCategory, int currentDepth, Line endingConnector, List<CategoryNode> parentsParents)
		{
			Line startingConnector = null;
			CategoryNode categoryNode = null;
			if (parentCategory == null)
				parentsParents = new List<CategoryNode>();

			// Trace: root R with child A whose child is B, then R's second child C. A gives [R]; B
			// gives [R, A]; C appends R to get [R, A, R] and trims to its depth of 1, leaving [R].
			if (parentCategory != null)
				parentsParents.Add(this.categoriesOnCanvas[parentCategory]);
			if (parentsParents.Count > currentDepth)
				parentsParents.RemoveRange(currentDepth, parentsParents.Count - currentDepth);

			// Categories already drawn are skipped, but the walk still goes into their children,
			// so a redraw after an addition draws only the new categories.
			if (!(this.categoriesOnCanvas.ContainsKey(startCategory)))  // If the category is not present on the canvas yet
			{
				// Category gets drawn
				if (parentCategory != null && this.categoriesOnCanvas.ContainsKey(parentCategory))
				{
					startingConnector = this.CreateConnection();
					startingConnector.Visibility = System.Windows.Visibility.Visible;
					this.categoriesOnCanvas[parentCategory].AddStartingConnector(startingConnector);
					this.categoriesOnCanvas[parentCategory].AdjustConnectors();
				}
				// The parent reference set here is what CategoryUnsubscribe later walks upward.
				startCategory.ParentCategory = parentCategory;
				categoryNode = new CategoryNode(startCategory, this.canvasConcept, this, startingConnector, currentDepth);
				categoryNode.OnCreateNewElement += this.ghostNode.phantom_CreatePhantom;
				this.canvasConcept.Children.Add(categoryNode);
				this.categoriesOnCanvas.Add(startCategory, categoryNode);

				// each new category node moves along with all of its ancestors
				if (parentsParents.Count > 0)
				{
					// Every ancestor, not just the direct parent, sends OnParentMove to this node,
					// so dragging any ancestor moves the whole subtree.
					foreach (CategoryNode ancestralParent in parentsParents)
					{
						ancestralParent.OnParentMove += categoryNode.icon_MoveChild;
					}
				}
			}
			
			if (startCategory.ChildrenCategories.Count > 0)
			{
				foreach (Category category in startCategory.ChildrenCategories)
				{
					// Children go one level deeper and share the same ancestor list.
					this.CreateCategoryNodes(category, startCategory, currentDepth + 1, startingConnector, parentsParents);
				}
			}
		}

		/// <summary>
		/// Returns a line already added to the canvas at z-index 0 but collapsed; the caller
		/// decides whether to show it.
		/// </summary>
		private Line CreateConnection()
		{
			Line tempLine = new Line();
			tempLine.Stroke = Brushes.WhiteSmoke;
			tempLine.StrokeThickness = 4;
			tempLine.Visibility = System.Windows.Visibility.Collapsed;
			Panel.SetZIndex(tempLine, 0);
			this.canvasConcept.Children.Add(tempLine);
			return tempLine;
		}

		/// <summary>
		/// Only a category without children is deleted; for any other the call does nothing.
		/// </summary>
		public void DeleteCategory(CategoryNode categoryNode)
		{
			Category category = categoryNode.DataInstance as Category;
			if (category.ChildrenCategories.Count == 0)
			{
				Line lastConnector = null;
				// The node's ending connector is the line from its parent; it is taken off the
				// canvas here and off the parent node below.
				if (categoryNode.EndingConnector != null)
				{
					lastConnector = categoryNode.EndingConnector;
					this.canvasConcept.Children.Remove(lastConnector);
				}

				// The parent is found by scanning drawn categories for one listing this category
				// as a child; the loop breaks before the dictionary is changed.
				foreach (Category potentialParentCategory in this.categoriesOnCanvas.Keys)
				{
					if (potentialParentCategory.ChildrenCategories.Contains(category))
					{
						potentialParentCategory.RemoveCategoryLink(category);
						if (lastConnector != null)
							this.categoriesOnCanvas[potentialParentCategory].RemoveStartingConnector(lastConnector);
						break;
					}
				}
				
				// unlink the category's entries; their icons stay on the canvas
				foreach (ProjectPDFEntry pdfEntry in category.LinksToPdfEntries.ToList())
					this.DeleteEntryLink(this.entriesOnCanvas[pdfEntry]);
				// Must run before the node leaves categoriesOnCanvas, because the unsubscribe
				// indexes the dictionary with this category to find its move handler.
				this.CategoryUnsubscribe(category, category);
				this.categoriesOnCanvas.Remove(category);
				this.canvasConcept.Children.Remove(categoryNode);
				// The re-walk skips nodes still on the canvas.
				this.InitializeNodes();  // Remove and re-draw all nodes
			}
		}

		#region ENTRY ICON AND LINK CREATION AND DELETION

		/// <summary>
		/// Creates an icon for every entry flagged for the canvas that has none yet, so calling it
		/// again after a drop only adds the new icon.
		/// </summary>
		private void CreateEntryIcons()
		{
			// if the project is loaded or a new file dragged into the project
			if (this.MainWindow.ProjectData.ProjectPDFs.Count > 0)  
			{
				foreach (ProjectPDFEntry pdfEntry in this.MainWindow.ProjectData.ProjectPDFs)
				{
					if (pdfEntry.HasCanvasIcon == true && !(this.entriesOnCanvas.ContainsKey(pdfEntry)))
					{
						EntryCanvasIcon entryCanvasIcon = new EntryCanvasIcon(pdfEntry, this.canvasConcept, this);
						entryCanvasIcon.OnCreateNewElement += this.ghostLink.phantom_CreatePhantom;
						this.entriesOnCanvas.Add(pdfEntry, entryCanvasIcon);
						this.canvasConcept.Children.Add(entryCanvasIcon);
						entryCanvasIcon.OnSelection += this.SelectEntryIcon;
						// link the selection of the new icon with the selection of its entry box
						foreach (EntryBox entryBox in this.entryBoxes)
						{
							if (entryBox.PdfEntry == pdfEntry)
							{
								// Selection is paired both ways: selecting the icon selects its
								// box and selecting the box selects the icon; DeleteEntryIcon
								// removes the box-to-icon half.
								entryCanvasIcon.OnSelection += new EventHandler(entryBox.Select);
								entryBox.OnSelection += new EventHandler(entryCanvasIcon.Select);
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Only unlinked icons are removed; a linked icon must go through DeleteEntryLink first, as
		/// DeletePdf does.
		/// </summary>
		public void DeleteEntryIcon(EntryCanvasIcon entryIcon)
		{
			// if the associated PDF is NOT linked, then delete it
			if (entryIcon.EndingConnector == null)
			{
				ProjectPDFEntry dataElement = (entryIcon.DataInstance as ProjectPDFEntry);
				// Clearing the flag keeps CreateEntryIcons from drawing the icon again.
				dataElement.HasIconOnCanvas(false);
				if (this.canvasConcept.Children.Contains(entryIcon))
					this.canvasConcept.Children.Remove(entryIcon);
				this.entriesOnCanvas.Remove(dataElement);
				foreach (EntryBox entryBox in this.entryBoxes)
				{
					if (entryBox.PdfEntry == dataElement)
					{
						// A new delegate with the same target and method compares equal, so this
						// removes the handler added in CreateEntryIcons.
						entryBox.OnSelection -= new System.EventHandler(entryIcon.Select);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Draws a connector for every category-to-entry link whose icon has no connector yet; an
		/// icon with a connector is treated as already linked. Every linked entry must already have
		/// an icon, since the dictionary indexer throws for a missing key.
		/// </summary>
		private void CreateEntryLinks()
		{
			foreach (Category category in this.categoriesOnCanvas.Keys)
			{
				foreach (ProjectPDFEntry pdf in category.LinksToPdfEntries)
				{
					if (this.entriesOnCanvas[pdf].EndingConnector == null)
					{
						Line link = new Line();
						link.Stroke = Brushes.WhiteSmoke;
						link.StrokeThickness = 3;
						// The same line is the icon's ending connector and one of the node's
						// starting connectors, and both ends are positioned before it is added.
						this.entriesOnCanvas[pdf].SetEndingConnector(link);
						this.categoriesOnCanvas[category].AddStartingConnector(link);
						this.entriesOnCanvas[pdf].AdjustConnectors();
						this.categoriesOnCanvas[category].AdjustConnectors();
						this.canvasConcept.Children.Add(link);

						// Move the entry icon along with its category and the category's ancestors
						this.categoriesOnCanvas[category].OnIsMoved += this.entriesOnCanvas[pdf].icon_MoveChild;
						this.categoriesOnCanvas[category].OnParentMove += this.entriesOnCanvas[pdf].icon_MoveChild;
					}
				}
			}
		}

		private void AddPdfToCategory()
		{
			// Go through all drawn categories and add all pdfs to the links of that category (to the pdfEntry list)
			foreach (Category category in this.categoriesOnCanvas.Keys)
			{
				this.categoriesOnCanvas[category].AddLinkToEntry(this.ghostLink);
			}
		}

		/// <summary>
		/// Undoes what CreateEntryLinks set up for one icon: both move subscriptions, the parent
		/// reference, the line on the canvas and in the node, and the entry in the category's
		/// links. Does nothing for an icon without a parent category or connector.
		/// </summary>
		public void DeleteEntryLink(EntryCanvasIcon entryIcon)
		{
			ProjectPDFEntry pdfEntry = entryIcon.DataInstance as ProjectPDFEntry;
			// The category is kept in a local so its node can still be looked up after
			// ParentCategory is cleared.
			Category category = pdfEntry.ParentCategory;
			if (category != null && entryIcon.EndingConnector != null)
			{
				this.categoriesOnCanvas[category].OnIsMoved -= this.entriesOnCanvas[pdfEntry].icon_MoveChild;
				this.categoriesOnCanvas[category].OnParentMove -= this.entriesOnCanvas[pdfEntry].icon_MoveChild;
				pdfEntry.ParentCategory = null;
				this.canvasConcept.Children.Remove(entryIcon.EndingConnector);
				this.categoriesOnCanvas[category].RemoveStartingConnector(entryIcon.EndingConnector);
				entryIcon.SetEndingConnector(null);
				category.LinksToPdfEntries.Remove(pdfEntry);
			}
		}

		/// <summary>
		/// Walks from child up through ParentCategory, removing absoluteChild's icon_MoveChild from
		/// each ancestor's OnParentMove. Example: for B under A under R, the call detaches B from
		/// A, then from R, and stops at R, whose parent is null.
		/// </summary>
		public void CategoryUnsubscribe(Category child, Category absoluteChild)
		{
			if (child.ParentCategory != null)
			{
				Category parentCategory = child.ParentCategory;
				this.categoriesOnCanvas[parentCategory].OnParentMove -= this.categoriesOnCanvas[absoluteChild].icon_MoveChild;
				this.CategoryUnsubscribe(parentCategory, absoluteChild);
			}
		}

		/// <summary>
		/// Order matters: the link is removed first so that DeleteEntryIcon, which only acts on
		/// unlinked icons, can remove the icon.
		/// </summary>
		private void DeletePdf(EntryBox entryBox)
		{
			ProjectPDFEntry pdfEntry = entryBox.PdfEntry;

			if (this.entriesOnCanvas.ContainsKey(pdfEntry))
			{
				if (this.entriesOnCanvas[pdfEntry].EndingConnector != null)
					this.DeleteEntryLink(this.entriesOnCanvas[pdfEntry]);
				this.DeleteEntryIcon(this.entriesOnCanvas[pdfEntry]);
			}

			// Removed from both the visible panel and the list, so later ShowEntries calls or
			// sorts do not bring it back.
			this.stackPanelEntries.Children.Remove(entryBox);
			this.entryBoxes.Remove(entryBox);

			// just delete the file from the physical memory
			if (File.Exists(pdfEntry.FilePath))
				File.Delete(pdfEntry.FilePath);

			this.MainWindow.ProjectData.RemoveProjectPDFs(pdfEntry);
		}

		#endregion ENTRY ICON AND LINK CREATION AND DELETION

		#region HOVERING

		// Project load/save buttons
		private void buttonSaveProject_MouseEnter(object sender, MouseEventArgs e)
		{
			// Hover moves the save arrow from 7 to 3 above the bottom; the load arrow handlers
			// below move theirs from 4 to 0 from the top.
			Canvas.SetBottom(this.buttonSaveArrow, 3);
		}

		private void buttonSaveProject_MouseLeave(object sender, MouseEventArgs e)
		{
			Canvas.SetBottom(this.buttonSaveArrow, 7);
		}

		private void buttonLoadProject_MouseEnter(object sender, MouseEventArgs e)
		{
			Canvas.SetTop(this.buttonLoadArrow, 0);
		}

		private void buttonLoadProject_MouseLeave(object sender, MouseEventArgs e)
		{
			Canvas.SetTop(this.buttonLoadArrow, 4);
		}

		private void buttonSortAuthors_MouseEnter(object sender, MouseEventArgs e)
		{
			// On hover the six bars become a staircase of widths 2 to 7; leaving restores the
			// uneven pattern 5, 7, 4, 6, 2, 3. The year, title and date buttons repeat this with
			// their own bars.
			this.rectA1.Width = 2;
			this.rectA2.Width = 3;
			this.rectA3.Width = 4;
			this.rectA4.Width = 5;
			this.rectA5.Width = 6;
			this.rectA6.Width = 7;
		}

		private void buttonSortAuthors_MouseLeave(object sender, MouseEventArgs e)
		{
			this.rectA1.Width = 5;
			this.rectA2.Width = 7;
			this.rectA3.Width = 4;
			this.rectA4.Width = 6;
			this.rectA5.Width = 2;
			this.rectA6.Width = 3;
		}

		private void buttonSortYear_MouseEnter(object sender, MouseEventArgs e)
		{
			this.rectY1.Width = 2;
			this.rectY2.Width = 3;
			this.rectY3.Width = 4;
			this.rectY4.Width = 5;
			this.rectY5.Width = 6;
			this.rectY6.Width = 7;
		}

		private void buttonSortYear_MouseLeave(object sender, MouseEventArgs e)
		{
			this.rectY1.Width = 5;
			this.rectY2.Width = 7;
			this.rectY3.Width = 4;
			this.rectY4.Width = 6;
			this.rectY5.Width = 2;
			this.rectY6.Width = 3;
		}

		private void buttonSortTitle_MouseEnter(object sender, MouseEventArgs e)
		{
			this.rectT1.Width = 2;
			this.rectT2.Width = 3;
			this.rectT3.Width = 4;
			this.rectT4.Width = 5;
			this.rectT5.Width = 6;
			this.rectT6.Width = 7;
		}

		private void buttonSortTitle_MouseLeave(object sender, MouseEventArgs e)
		{
			this.rectT1.Width = 5;
			this.rectT2.Width = 7;
			this.rectT3.Width = 4;
			this.rectT4.Width = 6;
			this.rectT5.Width = 2;
			this.rectT6.Width = 3;
		}

		private void buttonSortDate_MouseEnter(object sender, MouseEventArgs e)
		{
			this.rectD1.Width = 2;
			this.rectD2.Width = 3;
			this.rectD3.Width = 4;
			this.rectD4.Width = 5;
			this.rectD5.Width = 6;
			this.rectD6.Width = 7;
		}

		private void buttonSortDate_MouseLeave(object sender, MouseEventArgs e)
		{
			this.rectD1.Width = 5;
			this.rectD2.Width = 7;
			this.rectD3.Width = 4;
			this.rectD4.Width = 6;
			this.rectD5.Width = 2;
			this.rectD6.Width = 3;
		}

		#endregion HOVERING

		#region LITERATURE LIST ORDERING

		private void buttonSortAuthors_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// The panel is emptied first so ShowEntries re-adds every box in the new order instead
			// of skipping boxes already present.
			this.stackPanelEntries.Children.Clear();
			// string.Compare orders null before any string, and List.Sort is not stable, so boxes
			// with equal authors may swap places.
			this.entryBoxes.Sort(delegate(EntryBox x, EntryBox y) { return string.Compare(x.Authors, y.Authors); });
			this.ShowEntries();
		}

		private void buttonSortYear_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			this.stackPanelEntries.Children.Clear();
			this.entryBoxes.Sort(new EntryBoxComparer_Year());
			this.ShowEntries();
		}

		private void buttonSortTitle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			this.stackPanelEntries.Children.Clear();
			this.entryBoxes.Sort(delegate(EntryBox x, EntryBox y) { return string.Compare(x.Title, y.Title); });
			this.ShowEntries();
		}

		private void buttonSortDate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			this.stackPanelEntries.Children.Clear();
			this.entryBoxes.Sort(new EntryBoxComparer_Date());
			this.ShowEntries();
		}

		#endregion LITERATURE LIST ORDERING
	}
}
