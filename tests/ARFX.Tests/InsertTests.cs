/*
 * Checks that replacing one entry of a three-file archive through the tree's insert file menu
 * rewrites the archive to exactly the bytes Harness.Archive builds for the new contents. The cases
 * grow, keep and shrink each entry, so the total size and the later entries' offsets must change.
 * A second test confirms that the info box, Extract all and a later insert all use the rewritten
 * entries.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace ARFX.Tests
{
    public class InsertTests
    {
        static byte[] Content(int length, char first)
        {
            // Bytes cycle through 26 letters from first: length 30 from 'a' gives a to z, then a
            // to d.
            return Enumerable.Range(0, length).Select(i => (byte)(first + i % 26)).ToArray();
        }

        static void Insert(Harness h, int index, byte[] content)
        {
            h.Tree.SelectedNode = h.Tree.Nodes[0].Nodes[index];
            // Inserting opens a file dialog, answered with a file written into Dir, then a
            // confirming message box.
            h.Press(h.Item("insert file").PerformClick, h.FileName(h.Write("new" + index + ".bin", content)), h.Ok());
        }

        /// <summary>
        /// Original sizes are 11, 18 and 3, so each pair grows, keeps or shrinks an entry; (1, 30)
        /// makes the file 184 + 12 = 196 bytes and moves gamma's offset from 29 to 41.
        /// </summary>
        [Theory]
        [InlineData(1, 18)]
        [InlineData(0, 30)]
        [InlineData(0, 2)]
        [InlineData(1, 30)]
        [InlineData(1, 5)]
        [InlineData(2, 30)]
        [InlineData(2, 1)]
        public void InsertReplacesTheEntryInTheArchive(int index, int length)
        {
            using (var h = new Harness())
            {
                var files = Harness.Three();
                string archive = h.Write("three.vol", Harness.Archive(files));
                h.Open(archive);
                files[index] = new KeyValuePair<string, byte[]>(files[index].Key, Content(length, 'a'));

                Insert(h, index, files[index].Value);

                Assert.Equal(new[] { "File inserted." }, h.Messages);
                Assert.Equal(Harness.Archive(files), File.ReadAllBytes(archive));
                Assert.False(File.Exists(archive + ".imp"));
            }
        }

        [Fact]
        public void AfterAGrowExtractAllAndASecondInsertUseTheNewEntries()
        {
            using (var h = new Harness())
            {
                var files = Harness.Three();
                string archive = h.Write("three.vol", Harness.Archive(files));
                h.Open(archive);
                files[1] = new KeyValuePair<string, byte[]>("beta.txt", Content(30, 'a'));
                Insert(h, 1, files[1].Value);
                // The info box must report the new size right after the insert.
                Assert.Contains("Filesize: 30 bytes", h.Control<System.Windows.Forms.TextBox>("TextExfileinfoBox").Text);

                string folder = h.ExtractAll();
                foreach (var f in files)
                    Assert.Equal(f.Value, File.ReadAllBytes(Path.Combine(folder, f.Key)));

                // A second insert after the grow must place gamma after beta's new 30 bytes.
                files[2] = new KeyValuePair<string, byte[]>("gamma.bin", Content(7, 'A'));
                Insert(h, 2, files[2].Value);
                Assert.Equal(Harness.Archive(files), File.ReadAllBytes(archive));
            }
        }
    }
}
