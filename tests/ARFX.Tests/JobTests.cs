/*
 * Exercises the main form end to end on Harness-built archives: opening fills the log with decoded
 * header fields and the tree with entry names, selecting a node shows its size and offset, and
 * Extract all and extract file write XOR-decoded bytes. Further tests cover a file with the wrong
 * magic, an entry name that climbs out of the output folder, and the tree menu, whose items are
 * enabled only while the pointer is over a file node.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ARFX.Tests
{
    public class JobTests
    {
        [Fact]
        public void OpenShowsHeaderAndFileList()
        {
            using (var h = new Harness())
            {
                // Extract all stays disabled until an archive is open.
                Assert.False(h.Control<Button>("ExtractAll").Enabled);
                h.Open(h.Write("three.vol", Harness.Archive(Harness.Three())));

                Assert.Equal("three.vol", h.Form.Text);
                string log = h.Control<TextBox>("TextLogBox").Text;
                // Expected values follow Harness.Archive for Three: end of header 152, three
                // files, total 184, key 0x5A and the fixed bytes 01-02-03-04, read big-endian as
                // 16909060.
                foreach (string line in new[] { "EndOfHeader HEX: 00-00-00-98", "EndOfHeader DEC: 152", "NumberOfFiles DEC: 3", "VolFilesize HEX: 00-00-00-B8", "VolFilesize DEC: 184", "XORkey HEX: 5A", "XORkey DEC: 90", "UNKbytes HEX: 01-02-03-04", "UNKbytes DEC: 16909060" })
                    Assert.Contains(line, log);
                Assert.Equal("three.vol", h.Tree.Nodes[0].Text);
                // Names keep the zero padding of their 32-byte field, so it is trimmed before
                // comparing.
                Assert.Equal(new[] { "alpha.txt", "beta.txt", "gamma.bin" }, h.Tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text.TrimEnd('\0')));
                Assert.True(h.Control<Button>("ExtractAll").Enabled);
            }
        }

        [Fact]
        public void OpenRejectsNonRtdpAndKeepsTheOpenArchive()
        {
            using (var h = new Harness())
            {
                h.Open(h.Write("three.vol", Harness.Archive(Harness.Three())));
                string log = h.Control<TextBox>("TextLogBox").Text;

                // The file starts with RTDX instead of RTDP, so after the file dialog only an
                // error message box appears.
                h.Press("OpenVolButton", h.FileName(h.Write("bad.vol", System.Text.Encoding.ASCII.GetBytes("RTDX not an archive"))), h.Ok());

                Assert.Equal(new[] { "This is not a valid .vol-archive (RTDP)" }, h.Messages);
                // Title, log and tree still describe the first archive, and Extract all still
                // writes its files.
                Assert.Equal("three.vol", h.Form.Text);
                Assert.Equal(log, h.Control<TextBox>("TextLogBox").Text);
                Assert.Equal(3, h.Tree.Nodes[0].Nodes.Count);
                string folder = h.ExtractAll();
                foreach (var f in Harness.Three())
                    Assert.Equal(f.Value, File.ReadAllBytes(Path.Combine(folder, f.Key)));
            }
        }

        [Fact]
        public void SelectingAFileShowsItsInfo()
        {
            using (var h = new Harness())
            {
                h.Open(h.Write("three.vol", Harness.Archive(Harness.Three())));

                h.Tree.SelectedNode = h.Tree.Nodes[0].Nodes[1];

                string info = h.Control<TextBox>("TextExfileinfoBox").Text;
                Assert.StartsWith("Filename: beta.txt", info);
                Assert.Contains("Filesize: 18 bytes", info);
                // Beta follows alpha's 11 bytes, so its offset past the end of header is 11.
                Assert.Contains("Offset(relative to EOH): 11", info);
            }
        }

        [Fact]
        public void ExtractAllWritesDecodedFilesAndSkipsNamesOutsideTheFolder()
        {
            using (var h = new Harness())
            {
                // The middle name would resolve to Dir itself, the parent of the out folder.
                var files = new[] { Harness.Entry("alpha.txt", "hello alpha"), Harness.Entry("../outside.txt", "escaped"), Harness.Entry("gamma.bin", "\u0000\u0001\u007f") };
                h.Open(h.Write("three.vol", Harness.Archive(files)));

                string folder = h.ExtractAll();

                Assert.Equal(new[] { "Files extracted." }, h.Messages);
                Assert.Equal(files[0].Value, File.ReadAllBytes(Path.Combine(folder, "alpha.txt")));
                Assert.Equal(files[2].Value, File.ReadAllBytes(Path.Combine(folder, "gamma.bin")));
                Assert.False(File.Exists(Path.Combine(h.Dir, "outside.txt")));
                // Only the two names inside the folder are written.
                Assert.Equal(2, Directory.GetFiles(folder).Length);
            }
        }

        [Fact]
        public void ExtractFileOffersThePlainNameAndWritesDecodedBytes()
        {
            using (var h = new Harness())
            {
                h.Open(h.Write("three.vol", Harness.Archive(Harness.Three())));
                h.Tree.SelectedNode = h.Tree.Nodes[0].Nodes[1];
                string target = Path.Combine(h.Dir, "saved.txt");

                h.Press(h.Item("extract file").PerformClick, h.FileName(target), h.Ok());

                // The save dialog offers the entry name without its zero padding.
                Assert.Equal("beta.txt", h.Offered);
                Assert.Equal(new[] { "Extraction finished." }, h.Messages);
                Assert.Equal(Harness.Three()[1].Value, File.ReadAllBytes(target));
            }
        }

        [Fact]
        public void TreeMenuIsEnabledOnlyForTheFileUnderThePointer()
        {
            using (var h = new Harness())
            {
                // With no archive open, the pointer is over empty tree space and both items stay
                // disabled.
                h.OpenMenu(null);
                Assert.False(h.Item("extract file").Enabled || h.Item("insert file").Enabled);

                h.Open(h.Write("three.vol", Harness.Archive(Harness.Three())));
                TreeNode archive = h.Tree.Nodes[0];
                h.Tree.SelectedNode = archive;
                // Opening the menu over gamma moves the selection from the root to gamma.
                h.OpenMenu(archive.Nodes[2]);
                Assert.Same(archive.Nodes[2], h.Tree.SelectedNode);
                Assert.True(h.Item("extract file").Enabled && h.Item("insert file").Enabled);

                // Over the archive's root node both items are disabled again.
                h.OpenMenu(archive);
                Assert.False(h.Item("extract file").Enabled || h.Item("insert file").Enabled);
            }
        }
    }
}
