/*
 * Builds RTDP archive bytes in memory and drives a shown Form1 through button and menu presses,
 * answering the modal dialogs each press opens. Archive writes a 32-byte header, one 40-byte entry
 * per file and then the XORed file data, so tests can compare a file on disk with an expected byte
 * image. Press queues answer callbacks and runs a 200 ms Timer during the click; the timer ticks
 * while a dialog's modal loop runs and hands each newly visible dialog the next answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ReadingOffsets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ARFX.Tests
{
    // Writes RTDP archives as bytes, and drives the real Form1 with its modal dialogs answered from a Timer.
    public sealed class Harness : IDisposable
    {
        /// <summary>
        /// XOR key written into the header and applied to every data byte; 0x5A is 90 decimal, the
        /// value JobTests expects in the log.
        /// </summary>
        public const byte Key = 0x5A;
        // Under the home folder, which Mono's folder dialog always lists as "Personal"
        public readonly string Dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "arfx-test-" + Guid.NewGuid().ToString("N"));
        public readonly Form1 Form = new Form1();
        /// <summary>
        /// Text of each message box answered by Ok, in the order answered.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Text the file dialog's name box held before FileName replaced it.
        /// </summary>
        public string Offered;
        /// <summary>
        /// Answers not yet used; Press fills it and each timer tick takes at most one.
        /// </summary>
        readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
        /// <summary>
        /// Dialogs already answered, so one still visible while it closes is not handed a second
        /// answer.
        /// </summary>
        readonly HashSet<Form> answered = new HashSet<Form>();

        public Harness()
        {
            Directory.CreateDirectory(Dir);
            // Mono's file dialogs start in the Desktop folder and refuse a typed path while it is missing
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            // Showing the form and pumping messages lets it create its controls before a test
            // looks them up.
            Form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
            Directory.Delete(Dir, true);
        }

        public static byte[] Archive(params KeyValuePair<string, byte[]>[] files)
        {
            var data = new MemoryStream();
            var archive = new MemoryStream();
            // The header is 32 bytes and each entry 40 (name 32, size 4, offset 4); for Three this
            // gives 32 + 3 × 40 = 152 (0x98), and a file size of 152 + 11 + 18 + 3 = 184 (0xB8).
            int eoh = 32 + 40 * files.Length;
            archive.Write(Encoding.ASCII.GetBytes("RTDP"), 0, 4);
            foreach (int v in new[] { eoh, files.Length, eoh + files.Sum(f => f.Value.Length) })
                archive.Write(BigEndian(v), 0, 4);
            // The key byte, four fixed bytes and 11 zero bytes complete the 32-byte header after
            // the magic and the three integers.
            archive.Write(new byte[] { Key, 1, 2, 3, 4 }, 0, 5);
            archive.Write(new byte[11], 0, 11);
            foreach (var f in files)
            {
                byte[] name = new byte[32];
                // Names are zero-padded to 32 bytes; CopyTo throws if the ASCII name is longer.
                Encoding.ASCII.GetBytes(f.Key).CopyTo(name, 0);
                archive.Write(name, 0, 32);
                archive.Write(BigEndian(f.Value.Length), 0, 4);
                // The offset counts from the end of the header and equals the data written so far:
                // 0, 11 and 29 for Three.
                archive.Write(BigEndian((int)data.Length), 0, 4);
                data.Write(f.Value.Select(b => (byte)(b ^ Key)).ToArray(), 0, f.Value.Length);
            }
            data.WriteTo(archive);
            return archive.ToArray();
        }

        static byte[] BigEndian(int v)
        {
            // On a little-endian host, reversing puts the most significant byte first, so 152
            // becomes 00-00-00-98.
            byte[] b = BitConverter.GetBytes(v);
            Array.Reverse(b);
            return b;
        }

        public static KeyValuePair<string, byte[]> Entry(string name, string content)
        {
            return new KeyValuePair<string, byte[]>(name, Encoding.ASCII.GetBytes(content));
        }

        public static KeyValuePair<string, byte[]>[] Three()
        {
            return new[] { Entry("alpha.txt", "hello alpha"), Entry("beta.txt", "beta file content!"), Entry("gamma.bin", "\u0000\u0001\u007f") };
        }

        public string Write(string name, byte[] bytes)
        {
            string path = Path.Combine(Dir, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        public T Control<T>(string name) where T : Control
        {
            // Searches nested controls too; Single throws unless exactly one control has the name.
            return (T)Form.Controls.Find(name, true).Single();
        }

        public TreeView Tree { get { return Control<TreeView>("FileTree"); } }

        public ToolStripItem Item(string text)
        {
            return Tree.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == text);
        }

        // ---- answers to the dialogs that a press opens, in order
        public Action<Form> FileName(string path)
        {
            return f =>
            {
                // The exact-type check skips ComboBox subclasses, leaving the plain editable box
                // that takes the file name.
                ComboBox box = All(f).OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                Offered = box.Text;
                box.Text = path;
                Accept(f);
            };
        }

        public Action<Form> Folder(string path)
        {
            return f =>
            {
                TreeView folders = All(f).OfType<TreeView>().Single();
                // The walk starts below the dialog's first root node and goes down one level per
                // pass.
                TreeNodeCollection level = folders.Nodes[0].Nodes;
                TreeNode node;
                do
                {
                    // A node matches if it is the path or one of its ancestors; appending '/'
                    // keeps a node /a/b from matching the path /a/bc. Expanding fills the next
                    // level, and First throws if nothing on the way matches.
                    node = level.Cast<TreeNode>().First(n => path == RealPath(n) || path.StartsWith(RealPath(n).TrimEnd('/') + "/"));
                    node.Expand();
                    level = node.Nodes;
                }
                while (RealPath(node) != path);
                folders.SelectedNode = node;
                Accept(f);
            };
        }

        public Action<Form> Ok()
        {
            return f =>
            {
                // The text comes from the message box form's non-public msgbox_text field;
                // GetField gives null, and this line throws, if the form has no such field.
                Messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f));
                Accept(f);
            };
        }

        static string RealPath(TreeNode n)
        {
            // RealPath is a public property of the dialog's node type, read by reflection because
            // TreeNode has none.
            return (string)n.GetType().GetProperty("RealPath").GetValue(n, null);
        }

        static IEnumerable<Control> All(Control c)
        {
            // Depth-first, each control listed before its children.
            return c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));
        }

        static void Accept(Form f)
        {
            // Texts are compared with '&' removed, so a mnemonic such as "&Open" still matches.
            All(f).OfType<Button>().First(b => new[] { "OK", "Open", "Save" }.Contains(b.Text.Replace("&", ""))).PerformClick();
        }

        public void Press(Action click, params Action<Form>[] dialogs)
        {
            foreach (var d in dialogs) answers.Enqueue(d);
            var timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                // A modal dialog's loop keeps pumping messages, so this tick runs while it is
                // open; the first visible, unanswered form other than the main one gets the next
                // answer.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Form && f.Visible && !answered.Contains(f));
                // A dialog with no answer left stays open, and click does not return until it
                // closes.
                if (dialog != null && answers.Count > 0)
                {
                    answered.Add(dialog);
                    answers.Dequeue()(dialog);
                }
            };
            timer.Start();
            click();
            // The timer stops only after click returns, when every modal dialog has closed;
            // DoEvents then lets the form finish pending updates.
            timer.Stop();
            timer.Dispose();
            Application.DoEvents();
            // Fails if a queued answer never met a dialog.
            Assert.Empty(answers);
        }

        public void Press(string button, params Action<Form>[] dialogs)
        {
            Press(Control<Button>(button).PerformClick, dialogs);
        }

        public string ExtractAll()
        {
            // The out folder lies inside Dir, so Dispose removes it; extraction answers a folder
            // dialog, then a message box.
            string folder = Directory.CreateDirectory(Path.Combine(Dir, "out")).FullName;
            Press("ExtractAll", Folder(folder), Ok());
            return folder;
        }

        public void Open(string path)
        {
            Press("OpenVolButton", FileName(path));
            // Expanding gives the file nodes the on-screen bounds that OpenMenu aims at.
            Tree.ExpandAll();
            Application.DoEvents();
        }

        // Puts the pointer over a node (or the tree's empty part) and opens the tree's menu, as a right-click does.
        public void OpenMenu(TreeNode node)
        {
            // A node is aimed at 5 pixels inside its left edge at mid-height; null aims 10 pixels
            // in from the tree's bottom-right corner.
            Cursor.Position = Tree.PointToScreen(node == null ? new System.Drawing.Point(Tree.Width - 10, Tree.Height - 10) : new System.Drawing.Point(node.Bounds.X + 5, node.Bounds.Y + node.Bounds.Height / 2));
            Application.DoEvents();
            // The menu opens with the pointer already over the target; tests then read the items'
            // Enabled state and the selected node.
            Tree.ContextMenuStrip.Show(Tree, Tree.PointToClient(Cursor.Position));
            Application.DoEvents();
            Tree.ContextMenuStrip.Close();
            Application.DoEvents();
        }
    }
}
