/*
 * Checks four things: that a project survives a save and load through BinaryFormatter with
 * ProjectFileBinder and keeps the shared references between its categories and entries; that the
 * binder refuses a stream holding other types; that repeated links and a self link are kept once;
 * and that CheckFileConsistency reports missing PDFs. Each test builds its own Project, so no
 * state passes from one test to another.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using Xunit;

namespace PhaseIt.Tests
{
    public class ProjectTests
    {
        [Fact]
        public void SavedProjectLoadsWithItsCategoriesEntriesAndLinks()
        {
            Project project = new Project("folder", "Thesis", "1.0.0");
            Category child = new Category("Methods", new Point(3900, 2300));
            project.ProjectCategory.AddCategoryLink(child);
            ProjectPDFEntry linked = new ProjectPDFEntry("a.pdf", "folder/a.pdf");
            ProjectPDFEntry onCanvas = new ProjectPDFEntry("b.pdf", "folder/b.pdf");
            project.AddProjectPDFs(linked);
            project.AddProjectPDFs(onCanvas);
            int changes = 0;
            onCanvas.HasCanvasIcon_Changed += (sender, e) => changes++;   // an EntryBox listens; it is not serializable
            // The counter must end at 1, so this call raises HasCanvasIcon_Changed once. The
            // serialization below must still succeed while this handler is attached.
            onCanvas.HasIconOnCanvas(true);
            onCanvas.CanvasIconPosition = new Point(10, 20);
            child.AddLinkToEntry(linked);
            linked.ParentCategory = child;

            Project loaded;
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, project);
                stream.Position = 0;
                // Loads through the binder as MainWindow.DeserializeProject does, so every type in
                // the saved graph must be on the binder's list.
                loaded = (Project)new BinaryFormatter { Binder = new ProjectFileBinder() }.Deserialize(stream);
            }

            Assert.Equal(1, changes);
            Assert.Equal("Thesis", loaded.ProjectCategory.Name);
            // A new project's root category is expected at this position, while the child keeps
            // the position it was created with.
            Assert.Equal(new Point(3825, 2100), loaded.ProjectCategory.CanvasIconPosition);
            Category loadedChild = Assert.Single(loaded.ProjectCategory.ChildrenCategories);
            Assert.Equal("Methods", loadedChild.Name);
            Assert.Equal(new Point(3900, 2300), loadedChild.CanvasIconPosition);
            Assert.Equal(2, loaded.ProjectPDFs.Count);
            Assert.True(loaded.ProjectPDFs[1].HasCanvasIcon);
            Assert.Equal(new Point(10, 20), loaded.ProjectPDFs[1].CanvasIconPosition);
            // Assert.Same rather than Equal: the loaded entry and the loaded child category must
            // be the very objects each one refers to, not separate copies.
            Assert.Same(loadedChild, loaded.ProjectPDFs[0].ParentCategory);
            Assert.Same(loaded.ProjectPDFs[0], Assert.Single(loadedChild.LinksToPdfEntries));

            // a file that holds other types than a project's is refused before any of them is built
            using (MemoryStream stream = new MemoryStream())
            {
                // List<string> is not among the binder's types, so BindToType throws
                // SerializationException when the stream names it.
                new BinaryFormatter().Serialize(stream, new List<string> { "a.pdf" });
                stream.Position = 0;
                Assert.Throws<SerializationException>(() => new BinaryFormatter { Binder = new ProjectFileBinder() }.Deserialize(stream));
            }
        }

        [Fact]
        public void LinksAreNotDoubled()
        {
            Project project = new Project("folder", "Thesis", "1.0.0");
            Category root = project.ProjectCategory;
            Category child = new Category(new Point(0, 0));
            ProjectPDFEntry entry = new ProjectPDFEntry("a.pdf", "folder/a.pdf");

            // The root's link to itself is ignored. Linking the same child or entry twice, or
            // adding the same PDF twice, leaves one of each, as the Single assertions below
            // require.
            root.AddCategoryLink(root);
            root.AddCategoryLink(child);
            root.AddCategoryLink(child);
            child.AddLinkToEntry(entry);
            child.AddLinkToEntry(entry);
            project.AddProjectPDFs(entry);
            project.AddProjectPDFs(entry);

            Assert.Same(child, Assert.Single(root.ChildrenCategories));
            Assert.Single(child.LinksToPdfEntries);
            Assert.Single(project.ProjectPDFs);
        }

        [Fact]
        public void CheckFileConsistencyListsTheMissingPdfs()
        {
            // A fresh folder under the temp path. The finally block removes it with its contents
            // even when an assertion fails.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                Project project = new Project(folder, "Thesis", "1.0.0");
                string present = Path.Combine(folder, "present.pdf");
                File.WriteAllText(present, "%PDF");
                project.AddProjectPDFs(new ProjectPDFEntry("present.pdf", present));
                // With every file present the result is null, not an empty list.
                Assert.Null(project.CheckFileConsistency());

                project.AddProjectPDFs(new ProjectPDFEntry("gone.pdf", Path.Combine(folder, "gone.pdf")));
                project.AddProjectPDFs(new ProjectPDFEntry("renamed.pdf", Path.Combine(folder, "renamed.pdf")));
                // One message per missing file, in the order the entries were added.
                Assert.Equal(new List<string> { "gone.pdf has been removed or renamed.", "renamed.pdf has been removed or renamed." },
                    project.CheckFileConsistency());
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
