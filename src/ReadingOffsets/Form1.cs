/*
 * Browses, extracts from and patches one archive at a time through a WinForms window.
 * OpenVolButton_Click parses the fixed header and the table of 40-byte entries into the static
 * MyGlobals fields. It then fills FileTree with one child node per entry. Every other handler
 * finds its entry by the selected child node's Index, so node order must match table order.
 * Extraction seeks to the entry offset plus EndOfHeader, reads the stored size and XORs each byte
 * with the header key; insertion XORs new data the same way and either overwrites in place or
 * rebuilds the whole archive with a new header.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;


namespace ReadingOffsets
{
    public partial class Form1 : Form
    {



        /// <summary>
        /// Shared state filled by OpenVolButton_Click and read by the extract, info and insert
        /// handlers. The four-byte fields keep the exact bytes from the archive so they can be
        /// copied back unchanged into a rebuilt header. Insertion updates VolFilesize and
        /// VolFileInfos after rewriting the file, so later operations see the new layout.
        /// </summary>
        public static class MyGlobals
        {
            /// <summary>
            /// One 40-byte entry per archived file, in table order: bytes 0–31 the name padded with
            /// zero bytes, 32–35 the size, and 36–39 the offset counted from EndOfHeader. Size and
            /// offset are decoded with longBytearrayToInterger.
            /// </summary>
            public static byte[][] VolFileInfos;
            /// <summary>
            /// Full path of the open archive; extraction and insertion reopen the file from this
            /// path for each operation instead of keeping a stream open.
            /// </summary>
            public static string VolFilepath;
            public static byte[] magicnumber = {82, 84, 68, 80 }; //---- magicneber( RTDP)
            /// <summary>
            /// Header bytes 4–7; decoded, this is the length of the header and the base that every
            /// entry offset is added to.
            /// </summary>
            public static byte[] EndOfHeader = new byte[4];
            /// <summary>
            /// Header bytes 8–11; the decoded entry count sizes VolFileInfos and bounds every loop
            /// over the entries.
            /// </summary>
            public static byte[] NumberOfFiles = new byte[4];
            /// <summary>
            /// Header bytes 12–15; the total archive length, used to work out how many bytes follow
            /// a replaced file.
            /// </summary>
            public static byte[] VolFilesize = new byte[4];
            /// <summary>
            /// Header byte 16; every stored data byte is XORed with it, so the same operation
            /// decodes on extraction and encodes on insertion.
            /// </summary>
            public static byte XORkey = 0 ;
            /// <summary>
            /// Header bytes 17–20, read at open and copied back unchanged into any rebuilt header.
            /// </summary>
            public static byte[] UNKbytes = new byte[4]; //---4-bytes unknown; (All empty ".vol" files 8bytes - "00,00,00,00,00,00,00,00" at end of header
        }


        public Form1()
        {
            
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {

        }

 //--------------------------------Convert long byte array to interger----------
        public static Int32 longBytearrayToInterger(byte[] array)
        {
            // Decodes the first four bytes of array as a big-endian signed integer. The copy is
            // reversed because BitConverter follows the machine byte order, which is little-endian
            // on the usual x86 and x64 hosts. For example, 00-00-01-2C becomes 2C-01-00-00 and
            // yields 300. Bytes after the fourth are ignored, and an array shorter than four bytes
            // makes Array.Copy throw.
            byte[] _32bits = new byte[4];
            Array.Copy(array, _32bits, 4);
            Array.Reverse(_32bits);
            return BitConverter.ToInt32(_32bits, 0);
        }
//------------------------------------------Opening .vol file------------------
        private void OpenVolButton_Click(object sender, EventArgs e)
        {
            byte[] bytes; 

            string filePath = string.Empty;

            OpenFileDialog openFileDialog = new OpenFileDialog();
           
            openFileDialog.Filter = "vol (*.vol)|*.vol"; //---Filter only displaying *.vol files
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                   {
                    filePath = openFileDialog.FileName;

                    // The archive stays open until the signature check fails or the table has been
                    // read. The finally block releases it on every exit path, including the early
                    // return after a failed check.
                    BinaryReader reader = new BinaryReader(File.Open(filePath, FileMode.Open));
                    try {

                //----Closing file if bytearray is not "RTDP"

                            bytes = reader.ReadBytes(4);


                               // Compares the first four bytes one by one with the signature. The
                               // Length test keeps a file shorter than four bytes from indexing
                               // past the returned array and sends it to the rejection branch
                               // instead. On rejection the title, the tree and the globals are
                               // left as they were.
                               for (int i = 0; i < MyGlobals.magicnumber.Length; i++)
                                    {
                                        if (bytes.Length > i && bytes[i] == MyGlobals.magicnumber[i])
                                            {
                                              }
                                              else {
                                                       MessageBox.Show("This is not a valid .vol-archive (RTDP)");
                                                       reader.Close();
                                                       return;
                                                   }
                                       }
                    // The path and title are set only after the signature passes, so a rejected
                    // file leaves the previously opened archive in effect.
                    MyGlobals.VolFilepath = openFileDialog.FileName;
                    this.Text = openFileDialog.SafeFileName;

                    //----------Begin of read of header------------
                    MyGlobals.EndOfHeader = reader.ReadBytes(4); 
                        // The first field uses Text = rather than AppendText, so the log is
                        // cleared for each newly opened archive. Each field is then shown as hex
                        // bytes and as its decoded value.
                        TextLogBox.Text = "EndOfHeader HEX: " + BitConverter.ToString(MyGlobals.EndOfHeader) + Environment.NewLine;
                        TextLogBox.AppendText("EndOfHeader DEC: " + longBytearrayToInterger(MyGlobals.EndOfHeader) + Environment.NewLine);

                    MyGlobals.NumberOfFiles = reader.ReadBytes(4);
                        TextLogBox.AppendText("NumberOfFiles HEX: " + BitConverter.ToString(MyGlobals.NumberOfFiles) + Environment.NewLine);
                        TextLogBox.AppendText("NumberOfFiles DEC: " + longBytearrayToInterger(MyGlobals.NumberOfFiles) +   Environment.NewLine);

                    MyGlobals.VolFilesize = reader.ReadBytes(4);
                        TextLogBox.AppendText("VolFilesize HEX: " + BitConverter.ToString(MyGlobals.VolFilesize) + Environment.NewLine);
                        TextLogBox.AppendText("VolFilesize DEC: " + longBytearrayToInterger(MyGlobals.VolFilesize) + Environment.NewLine);

                        // ReadByte takes one byte, so the stream now stands at offset 17 and the
                        // next four bytes are UNKbytes.
                        MyGlobals.XORkey = reader.ReadByte();
                        TextLogBox.AppendText("XORkey HEX: " + string.Format("{0:X}", MyGlobals.XORkey) + Environment.NewLine);
                        TextLogBox.AppendText("XORkey DEC: " + MyGlobals.XORkey + Environment.NewLine);

                   
                     MyGlobals.UNKbytes = reader.ReadBytes(4);
                        TextLogBox.AppendText("UNKbytes HEX: " + BitConverter.ToString(MyGlobals.UNKbytes) + Environment.NewLine);
                        TextLogBox.AppendText("UNKbytes DEC: " + longBytearrayToInterger(MyGlobals.UNKbytes) + Environment.NewLine);

                    //----------End of read of header--------------
                    reader.BaseStream.Seek(32, SeekOrigin.Begin); // ---------Setting offset to begin of fileinfos

                    // After the seek to 32 just above, which skips header bytes 21–31 whatever
                    // they hold, c entries of 40 bytes are read back to back; for example, 3 files
                    // take bytes 32–151.
                    Int32 c = longBytearrayToInterger(MyGlobals.NumberOfFiles);
                    MyGlobals.VolFileInfos = new byte[c][];

                    //------------------------------------Read all fileinfos---------
                    for (int i = 0; i < c; i++ )
                      {MyGlobals.VolFileInfos[i] = (reader.ReadBytes(40));
                      }
                    // Only the in-memory table is needed from here, so the archive is released
                    // before the tree is rebuilt.
                    reader.Close();

                    //---------add all filenames to node------==-------------------

                    FileTree.BeginUpdate();
                    // Clearing first drops the nodes of a previously opened archive. The single
                    // root node carries the file name, and each entry becomes a child whose Index
                    // equals its position in VolFileInfos.
                    FileTree.Nodes.Clear();
                    FileTree.Nodes.Add(openFileDialog.SafeFileName);

                    for (int i = 0; i < c; i++)
                    {
                       // The tree label is the full 32-byte name field decoded as ASCII, so it
                       // keeps any trailing zero characters; the extract handlers trim them
                       // separately.
                       byte[] filenamebytes = new byte[32];
                                Array.Copy(MyGlobals.VolFileInfos[i], filenamebytes, 32);
                            string filenamestring = Encoding.ASCII.GetString(filenamebytes);
                                FileTree.Nodes[0].Nodes.Add(filenamestring);
                    }

                    FileTree.EndUpdate();
                    // Extract all is enabled only once a table is loaded, since its loop reads
                    // NumberOfFiles and VolFileInfos.
                    ExtractAll.Enabled = true;
                    } finally { reader.Close(); } //----Release the archive also when reading it fails
                     }
                }

// ------------------------------------------Contextmenu grayed out stuff-----



        private void ContextMenuTreeView_Opening(object sender, CancelEventArgs e)
                                    {
                    //Select the node under the pointer first: under Mono, Opening runs before FileTree_NodeMouseClick.
                            FileTree.SelectedNode = FileTree.GetNodeAt(FileTree.PointToClient(Cursor.Position)) ?? FileTree.SelectedNode;

                    //Disable Menu strip Item when we don't select any node.
                            if (FileTree.TopNode == null)
                                   {
                            // A null TopNode is taken as an empty tree, as before any archive is
                            // opened, so both actions are disabled and the remaining checks are
                            // skipped.
                            extractFileToolStripMenuItem.Enabled = false;
                            importFileToolStripMenuItem.Enabled = false;
                            return;
                                    }
                            else
                               {
                            // Both items are re-enabled each time because their Enabled flags
                            // persist from the previous opening of the menu.
                            extractFileToolStripMenuItem.Enabled = true;
                            importFileToolStripMenuItem.Enabled = true;
                                       }

                    //To only enable the RightClickPopup under the file list.

                            if (FileTree.SelectedNode == null || FileTree.SelectedNode.Parent == null)
                              {
                                     // Entries are the children of the root. With no selection, or
                                     // with the root selected, neither action has an entry to act
                                     // on, so both are disabled while the menu itself still opens.
                                     extractFileToolStripMenuItem.Enabled = false;
                                     importFileToolStripMenuItem.Enabled = false;
                               }
                
                             }
 
//--------------------------------------------------Grey out stuff end ------
                                        

                      
        private void FileTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
         {    //--------Event to select node when Rightclick----------
                            // A right click does not move the TreeView selection by itself, so the
                            // clicked node is made the selection here and the menu handlers, which
                            // read SelectedNode, act on it. A click on empty space gives null and
                            // clears the selection.
                            TreeNode clickedNode = FileTree.GetNodeAt(e.X,e.Y);
                            if (e.Button == MouseButtons.Right)
                                {   FileTree.SelectedNode = clickedNode; 
                                }
        }

//------------------------------------ExtractFileContextmenuItem Click-----------

        private void extractFileToolStripMenuItem_Click(object sender, EventArgs e)
        {//------------Extracts clicked file using offset of node and .NET binarywriter/binaryreader----


           
            // ASCII decoding maps each byte to one character, so the 40-byte entry becomes 40
            // characters. Remove(32) keeps the name field and Trim drops the zero padding; "a.bin"
            // followed by 27 zero bytes becomes "a.bin".
            string filename = Encoding.ASCII.GetString(MyGlobals.VolFileInfos[FileTree.SelectedNode.Index]).Remove(32).Trim((char)0);

           
           //-----------------Save dialog to ask to save the extracted file------
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.FileName = filename;
                saveFileDialog.Title = "Save as...";
       
              
               // The save dialog is shown only when trimming left some characters, so an entry
               // whose name field holds only zero bytes does nothing.
               if (saveFileDialog.FileName != "")
                 {
                   if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                      {
                    // The output is created or truncated before the archive is read, and the using
                    // blocks close both files even if a read throws.
                    using (var writer = new BinaryWriter(File.Open(saveFileDialog.FileName, FileMode.Create)))
                               {
                                    byte[] Filesizebytes = new byte[4];
                                    byte[] Offset = new byte[4];
                                    Array.Copy(MyGlobals.VolFileInfos[FileTree.SelectedNode.Index], 32,Filesizebytes, 0, 4);
                                    Array.Copy(MyGlobals.VolFileInfos[FileTree.SelectedNode.Index], 36, Offset, 0, 4);

                                    // Stored offsets are relative to the end of the header, so
                                    // EndOfHeader is added. An offset of 0x200 with a header of
                                    // 0x400 bytes starts at 0x600.
                                    int absoffset = (longBytearrayToInterger(Offset) + longBytearrayToInterger(MyGlobals.EndOfHeader));

                                    byte[] extrbytes;
                                            using (var reader = new BinaryReader(File.Open(MyGlobals.VolFilepath, FileMode.Open)))       
                                                        {
                                                             reader.BaseStream.Seek(absoffset, SeekOrigin.Begin);
                                                             // ReadBytes returns fewer than the stored size if
                                                             // the archive ends first; the XOR pass and the write
                                                             // then cover only the bytes actually read.
                                                             extrbytes = reader.ReadBytes(longBytearrayToInterger(Filesizebytes));
                                                                    for (int i = 0; i < extrbytes.Length; i++)
                                                                            {
                                                                                 // Undoes the XOR encoding byte by byte before
                                                                                 // writing, so the saved file holds the decoded data.
                                                                                 extrbytes[i] = (byte)(extrbytes[i] ^ MyGlobals.XORkey);
                                                                            }
                                                             writer.Write(extrbytes);
                                                         }
                                }
                           // The decoded name is used as the caption, so the message shows which
                           // entry was saved.
                           MessageBox.Show("Extraction finished.", filename);
                          }
              }
        }
//----------After node selecting stuff-------
        private void FileTree_AfterSelect(object sender, TreeViewEventArgs e)
                                    {      //-----Show file-infos of selected node (clicked file)----

            // Runs for the root as well, but only children have an entry, so selecting the root
            // leaves the previous details on screen. It is also called directly after an insertion
            // with a null event argument, which works because only SelectedNode is read.
            if (FileTree.SelectedNode.Parent != null)
                     {
                              byte[] Filesizebytes = new byte[4];
                              byte[] Offset = new byte[4];
                              Array.Copy(MyGlobals.VolFileInfos[FileTree.SelectedNode.Index], 32, Filesizebytes, 0, 4);
                              Array.Copy(MyGlobals.VolFileInfos[FileTree.SelectedNode.Index], 36, Offset, 0, 4);
                                    

                        TextExfileinfoBox.Clear();
                        // Shows the raw 32 name characters, zero padding included, unlike the
                        // trimmed name used for saving.
                        TextExfileinfoBox.AppendText("Filename: " + Encoding.ASCII.GetString(MyGlobals.VolFileInfos[FileTree.SelectedNode.Index]).Remove(32));
                        TextExfileinfoBox.AppendText(Environment.NewLine + "Filesize: " + longBytearrayToInterger(Filesizebytes) + " bytes");
                        TextExfileinfoBox.AppendText(Environment.NewLine + "Offset(relative to EOH): " + longBytearrayToInterger(Offset));
                                    
                     }
        }

//-------------------Insert/Inject file at selected node

        private void importFileToolStripMenuItem_Click(object sender, EventArgs e)
                            {
                        // Replaces the selected entry's data with any chosen file. Data of the
                        // same size is written over the old bytes in place. Data of a different
                        // size needs a rebuilt header and a full copy of the archive, since every
                        // later file moves.
                        OpenFileDialog openFileDialog = new OpenFileDialog();
                        openFileDialog.Filter = "*.*|*.*";
                        byte[] insertbytes;
                        int newfilesize;
                        int size_diff;
                        string filePath = string.Empty;


                          if (openFileDialog.ShowDialog() == DialogResult.OK)
                                {
                                        filePath = openFileDialog.FileName;
                                        BinaryReader insertreader = new BinaryReader(File.Open(filePath, FileMode.Open));
                                        
                                        FileInfo fi = new FileInfo(openFileDialog.FileName);
                                        // The length is cast to int because the archive stores
                                        // sizes as four-byte signed values.
                                        newfilesize = (int) fi.Length;
                                        
                                        insertbytes = insertreader.ReadBytes(newfilesize);
                                        insertreader.Close();
                                        
                                        // The new data is encoded before the size comparison, so
                                        // both branches write it already in stored form.
                                        for (int i = 0; i < insertbytes.Length; i++)
                                            {
                                                      insertbytes[i] = (byte)(insertbytes[i] ^MyGlobals.XORkey);
                                            }

                                        byte[] curfilesize = new byte[4];
                                        Array.Copy(MyGlobals.VolFileInfos[FileTree.SelectedNode.Index], 32, curfilesize, 0, 4);
                                        // size_diff holds only the magnitude of the change; the
                                        // direction is chosen later by comparing the two sizes.
                                        // Replacing 100 bytes with 150 gives size_diff 50 and
                                        // takes the growing branches.
                                        size_diff = Math.Abs(longBytearrayToInterger(curfilesize) - newfilesize);

                                //-------------------Insert with different file size---------
                                            if (newfilesize != longBytearrayToInterger(curfilesize))
                                                {
                                                           // The rebuilt header is exactly EndOfHeader bytes
                                                           // long, so the header length and the start of the
                                                           // file data do not change. It must hold 32 bytes
                                                           // plus 40 per entry for the copies below. Bytes 0–11
                                                           // (signature, header length, count) are copied
                                                           // unchanged.
                                                           byte[] newheader = new byte[longBytearrayToInterger(MyGlobals.EndOfHeader)];
                                                            Array.Copy(MyGlobals.magicnumber,newheader, MyGlobals.magicnumber.Length);
                                                                    Array.Copy(MyGlobals.EndOfHeader,0, newheader, 4, 4);
                                                                    Array.Copy(MyGlobals.NumberOfFiles,0, newheader, 8, 4);

                                                                    byte[] newvolsizebytes;

                                                                 // The archive size moves by the same amount as the
                                                                 // file. A 1000-byte archive becomes 950 bytes when
                                                                 // 100 bytes are replaced by 50, and 1050 bytes when
                                                                 // they are replaced by 150.
                                                                 if (newfilesize < longBytearrayToInterger(curfilesize))
                                                                        {
                                                                            newvolsizebytes = BitConverter.GetBytes(longBytearrayToInterger(MyGlobals.VolFilesize) -size_diff);
                                                                            // Reversed to big-endian so the value reads back
                                                                            // correctly through longBytearrayToInterger.
                                                                            Array.Reverse(newvolsizebytes);
                                                                            Array.Copy(newvolsizebytes, 0, newheader, 12, 4);
                                                                        }
                                                                    else
                                                                        {
                                                                            newvolsizebytes = BitConverter.GetBytes(longBytearrayToInterger(MyGlobals.VolFilesize) + size_diff);
                                                                            Array.Reverse(newvolsizebytes);
                                                                            Array.Copy(newvolsizebytes, 0, newheader, 12, 4);
                                                                        }

                                                                        // The key and the unknown field are carried over, so
                                                                        // the data of untouched files still decodes with the
                                                                        // same key.
                                                                        newheader[16] = MyGlobals.XORkey;
                                                                        Array.Copy(MyGlobals.UNKbytes, 0, newheader, 17, 4);
                                                                        
                                                                        // Bytes 21–31 are set to zero; the open handler
                                                                        // seeks past them without reading them.
                                                                        for (int i = 21; i < 32; i++)
                                                                            {
                                                                                     newheader[i] = 0 ;
                                                                            }



                                                                //------------Start of new fileinfoslist generator ---------------------

                                                                    int offcounter = 32; // Incrementing offset to keep track of current writing position of the newheader writer

                                                                    // Rebuilds the table entry by entry. Earlier entries
                                                                    // are copied whole because their data does not move.
                                                                    // The selected entry keeps its name and offset and
                                                                    // takes the new size. Later entries keep their name
                                                                    // and size, while their offset shifts by size_diff;
                                                                    // with 50 bytes of growth, a later entry at relative
                                                                    // offset 300 is written as 350.
                                                                    for (int i = 0; i < longBytearrayToInterger(MyGlobals.NumberOfFiles); i++)
                                                                           {
                                                                                   if (i < FileTree.SelectedNode.Index)
                                                                                       {
                                                                                           Array.Copy(MyGlobals.VolFileInfos[i],0, newheader, offcounter,40);
                                                                                           offcounter += 40;
                                                                                       }
                                                                                    else if ( i == FileTree.SelectedNode.Index )
                                                                                       {
                                                                                           Array.Copy(MyGlobals.VolFileInfos[FileTree.SelectedNode.Index],0, newheader, offcounter,32);
                                                                                           offcounter += 32;
                                                                                                // The new size is stored big-endian, like every
                                                                                                // other size field.
                                                                                                byte[] newfilesizebytes = BitConverter.GetBytes(newfilesize);
                                                                                                System.Array.Reverse(newfilesizebytes);
                                                                                                Array.Copy(newfilesizebytes,0, newheader, offcounter,4);
                                                                                                offcounter += 4;
                                                                                                Array.Copy(MyGlobals.VolFileInfos[FileTree.SelectedNode.Index],36, newheader, offcounter,4);
                                                                                                offcounter += 4;
                                                                                       }
                                                                                    else
                                                                                       {
                                                                                           Array.Copy(MyGlobals.VolFileInfos[i],0, newheader, offcounter,32);
                                                                                           offcounter += 32;
                                                                                           Array.Copy(MyGlobals.VolFileInfos[i],32, newheader, offcounter,4);
                                                                                           offcounter += 4;

                                                                                            byte[] newoffsetbytes;
                                                                                            byte[] tempoffsetbytes = new byte[4];
                                                                                            Array.Copy(MyGlobals.VolFileInfos[i],36, tempoffsetbytes, 0, 4);
                                                                                            if (newfilesize < longBytearrayToInterger(curfilesize))
                                                                                                {
                                                                                                        newoffsetbytes = BitConverter.GetBytes(longBytearrayToInterger(tempoffsetbytes) - size_diff);
                                                                                                        Array.Reverse(newoffsetbytes);
                                                                                                        // A shrink that would take an offset to zero or
                                                                                                        // below stores zero instead.
                                                                                                        if (longBytearrayToInterger(newoffsetbytes) <= 0)
                                                                                                        {
                                                                                                            newoffsetbytes[0] = 0;
                                                                                                            newoffsetbytes[1] = 0;
                                                                                                            newoffsetbytes[2] = 0;
                                                                                                            newoffsetbytes[3] = 0;
                                                                                                        }
                                                                                                        Array.Copy(newoffsetbytes,0, newheader, offcounter,4);
                                                                                                        offcounter += 4;
                                                                                                }
                                                                                            else
                                                                                            {
                                                                                                newoffsetbytes = BitConverter.GetBytes(longBytearrayToInterger(tempoffsetbytes) + size_diff);
                                                                                                Array.Reverse(newoffsetbytes);
                                                                                                Array.Copy(newoffsetbytes,0, newheader, offcounter, 4);
                                                                                                offcounter += 4;
                                                                                            }
                                                                                       }
                                                                           }
                                                                //----------End of new fileinfoslist generator-------------------------

                                                                //----Starting to write new file
                                                           
                                                                FileStream result = new FileStream(MyGlobals.VolFilepath + ".imp", FileMode.Create, FileAccess.Write);
                                                                // The rebuilt archive is written to a sibling ".imp"
                                                                // file, while the original is opened read-only as
                                                                // the source of the unchanged sections; the original
                                                                // is deleted only after the copy.
                                                                FileStream volbyte = new FileStream(MyGlobals.VolFilepath, FileMode.Open, FileAccess.Read);

                                                                // Three layouts follow: the last entry has nothing
                                                                // after it to copy, the first entry has nothing
                                                                // before it, and a middle entry has both sections.
                                                                // For a last entry with others before it, the bytes
                                                                // from EndOfHeader up to its offset are copied
                                                                // first, then the new data.
                                                                if (FileTree.SelectedNode.Index == (longBytearrayToInterger(MyGlobals.NumberOfFiles)-1))
                                                                    {
                                                                            if(FileTree.SelectedNode.Index > 0)
                                                                                {
                                                                                    byte[] fileafter = new byte[4];
                                                                                    Array.Copy(MyGlobals.VolFileInfos[FileTree.SelectedNode.Index], 36, fileafter, 0, 4);
                                                                                    // The section before the selected file is exactly as
                                                                                    // long as its relative offset; an offset of 400
                                                                                    // copies 400 bytes starting at EndOfHeader.
                                                                                    byte[] newsection = new  byte[longBytearrayToInterger(fileafter)];
                                                                                    volbyte.Seek(longBytearrayToInterger(MyGlobals.EndOfHeader), SeekOrigin.Begin);
                                                                                    volbyte.Read(newsection, 0, newsection.Length); //----Read section between EOH and new inserted file.
                                                                                    volbyte.Flush();
                                                                                    volbyte.Close();

                                                                                    result.Write(newheader, 0, newheader.Length);
                                                                                    result.Write(newsection, 0, newsection.Length);
                                                                                    result.Write(insertbytes, 0, insertbytes.Length);
                                                                                    result.Flush();
                                                                                    result.Close();

                                                                                    
                                                                                }
                                                                            else
                                                                                {
                                                                                    // Here the archive holds a single file, so the
                                                                                    // output is the new header followed directly by the
                                                                                    // new data.
                                                                                    volbyte.Flush();
                                                                                    volbyte.Close();

                                                                                    result.Write(newheader, 0, newheader.Length);
                                                                                    result.Write(insertbytes, 0, insertbytes.Length);
                                                                                    result.Flush();
                                                                                    result.Close();

                                                                                   
                                                                                }
                                                                    }
                                                                    else
                                                                    {
                                                                        // For the first entry the new data follows the
                                                                        // header directly, and no preceding section is
                                                                        // copied.
                                                                        if (FileTree.SelectedNode.Index == 0)
                                                                            {
                                                                                        result.Write(newheader, 0, newheader.Length);
                                                                                        result.Write(insertbytes, 0, insertbytes.Length);

                                                                                    //----Reading and writing old section after inserted file----------
                                                                                        byte[] tempoffsetbytes = new byte[4];
                                                                                        byte[] tempsizebytes = new byte[4];
                                                                                        Array.Copy(MyGlobals.VolFileInfos[FileTree.SelectedNode.Index], 36, tempoffsetbytes, 0, 4);
                                                                                        Array.Copy(MyGlobals.VolFileInfos[FileTree.SelectedNode.Index], 32, tempsizebytes, 0, 4);
                                                                                        // The old data ends at its relative offset plus
                                                                                        // EndOfHeader plus the old size. Everything from
                                                                                        // there to the stored archive size is copied after
                                                                                        // the new data. With EndOfHeader 512, offset 0, old
                                                                                        // size 100 and archive size 1000, bytes 612–999 (388
                                                                                        // bytes) follow; when nothing remains, both streams
                                                                                        // are only closed.
                                                                                        int absoffset = longBytearrayToInterger(tempoffsetbytes) + longBytearrayToInterger(MyGlobals.EndOfHeader) +longBytearrayToInterger(tempsizebytes);
                                                                                        int rdiff = longBytearrayToInterger(MyGlobals.VolFilesize) - absoffset;
                                                                                            if (rdiff > 0)
                                                                                                {
                                                                                                        byte[] restofvol = new byte[rdiff];
                                                                                                        volbyte.Seek(absoffset, SeekOrigin.Begin);
                                                                                                        volbyte.Read(restofvol, 0, restofvol.Length);
                                                                                                        volbyte.Flush();
                                                                                                        volbyte.Close();

                                                                                                        result.Write(restofvol, 0, restofvol.Length);
                                                                                                        result.Flush();
                                                                                                        result.Close();

                                                                                                }
                                                                                                else
                                                                                                    {
                                                                                                        volbyte.Close();
                                                                                                        result.Close();
                                                                                                    }
                                                                            }
                                                                        else
                                                                        {
                                                                            // A middle entry gets the new header, the old
                                                                            // section before it, the new data and then the old
                                                                            // section after its old data.
                                                                            result.Write(newheader, 0, newheader.Length);
                                                                                                                                                    
                                                                                    //---Read and write old section between EOH and inserted file--------
                                                                                    byte[] fileafter = new byte[4];
                                                                                    Array.Copy(MyGlobals.VolFileInfos[FileTree.SelectedNode.Index], 36, fileafter, 0, 4);
                                                                                    byte[] newsection = new byte[longBytearrayToInterger(fileafter)];
                                                                                    volbyte.Seek(longBytearrayToInterger(MyGlobals.EndOfHeader), SeekOrigin.Begin);
                                                                                    volbyte.Read(newsection, 0, newsection.Length); //----Read section between EOH and new inserted file.

                                                                                    result.Write(newsection, 0, newsection.Length);
                                                                                    result.Write(insertbytes, 0, insertbytes.Length);
                                                                       
                                                                                    
                                                                                   // The tail is found the same way as in the
                                                                                   // first-entry branch: the old end is offset plus
                                                                                   // EndOfHeader plus old size, and the stored archive
                                                                                   // size marks where copying stops.
                                                                                   byte[] tempoffsetbytes = new byte[4];
                                                                                   byte[] tempsizebytes = new byte[4];
                                                                                 

                                                                                    Array.Copy(MyGlobals.VolFileInfos[FileTree.SelectedNode.Index], 36, tempoffsetbytes, 0, 4);
                                                                                    Array.Copy(MyGlobals.VolFileInfos[FileTree.SelectedNode.Index], 32, tempsizebytes, 0, 4);
                                                                                    int absoffset = longBytearrayToInterger(tempoffsetbytes) + longBytearrayToInterger(MyGlobals.EndOfHeader) +longBytearrayToInterger(tempsizebytes);
                                                                                        int rdiff = longBytearrayToInterger(MyGlobals.VolFilesize) - absoffset;
                                                                                            if (rdiff > 0)
                                                                                                {
                                                                                                        byte[] restofvol = new byte[rdiff];
                                                                                                        volbyte.Seek(absoffset, SeekOrigin.Begin);
                                                                                                        volbyte.Read(restofvol, 0, restofvol.Length);
                                                                                                        volbyte.Flush();
                                                                                                        volbyte.Close();

                                                                                                        result.Write(restofvol, 0, restofvol.Length);
                                                                                                        result.Flush();
                                                                                                        result.Close();

                                                                                                }
                                                                                                else
                                                                                                    {
                                                                                                        volbyte.Close();
                                                                                                        result.Close();
                                                                                                    }
                                                                                    
                                                                                    
                                                                        }
                                                                    }
                                                           

 
                                                           // Swaps the rebuilt file into place. The original is
                                                           // deleted and the ".imp" copy takes its path, so
                                                           // MyGlobals.VolFilepath still names the current
                                                           // archive.
                                                           FileInfo volfile = new FileInfo(MyGlobals.VolFilepath);
                                                           volfile.Delete();
                                                           FileInfo impfile = new FileInfo(MyGlobals.VolFilepath + ".imp");
                                                           impfile.MoveTo(MyGlobals.VolFilepath);

                                                           //----Take the new filesize and fileinfos from the new header-----
                                                           MyGlobals.VolFilesize = newvolsizebytes;
                                                           // MyGlobals.VolFilesize now holds the new big-endian
                                                           // size. Each rebuilt 40-byte entry is copied back
                                                           // into the existing arrays, so the in-memory table
                                                           // matches the new file without reopening it;
                                                           // EndOfHeader, the count and the key are unchanged.
                                                           for (int i = 0; i < MyGlobals.VolFileInfos.Length; i++)
                                                              {Array.Copy(newheader, 32 + 40 * i, MyGlobals.VolFileInfos[i], 0, 40);
                                                              }
                                                           // Refreshes the info box from the updated table for
                                                           // the still-selected node.
                                                           FileTree_AfterSelect(sender, null); //----Show the new file-infos

                                                           MessageBox.Show("File inserted.");
                                                }
                                                else //---------Inserting with same filesize-----------------
                                                        {
                                                        byte[] offsetbytes = new byte[4];
                                                        Array.Copy(MyGlobals.VolFileInfos[FileTree.SelectedNode.Index], 36, offsetbytes, 0, 4);
                                                        // With the same size nothing else moves, so the
                                                        // header and table stay as they are; the absolute
                                                        // position is the stored offset plus EndOfHeader.
                                                        int offset = longBytearrayToInterger(offsetbytes) + longBytearrayToInterger(MyGlobals.EndOfHeader);

                                                        // FileMode.Open with write access keeps the existing
                                                        // length and bytes, so only the range of the
                                                        // selected file is overwritten.
                                                        FileStream newfilebytes = new FileStream(MyGlobals.VolFilepath, FileMode.Open, FileAccess.Write);
                                                    
                                                    newfilebytes.Seek(offset, SeekOrigin.Begin);
                                                    newfilebytes.Write(insertbytes, 0, insertbytes.Length);
                                                    newfilebytes.Flush();
                                                    newfilebytes.Close();

                                                    // The in-memory table needs no update in this
                                                    // branch, since sizes and offsets are unchanged.
                                                    MessageBox.Show("File inserted.");
                                                        }
                                }
    }

//---------------Extraxt all files-----------------------------
        private void ExtractAll_Click(object sender, EventArgs e)
        {

            // Writes every entry into the chosen folder under its trimmed name, decoding it the
            // same way as the single-file extract.
            FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
            DialogResult result = folderBrowserDialog1.ShowDialog();
            string folderpath = folderBrowserDialog1.SelectedPath;

            if (result == DialogResult.OK)
              {
                  // Normalising the folder and ending it with exactly one separator makes the
                  // prefix test below compare whole folder names; a base of C:\out\ does not
                  // prefix C:\outside\x.
                  string basefolder = Path.GetFullPath(folderpath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                  for (int i = 0; i < longBytearrayToInterger(MyGlobals.NumberOfFiles) ; i++)
                      {
                          byte[] filename = new byte[32];
                          
                              Array.Copy(MyGlobals.VolFileInfos[i],0,  filename, 0, 32);
                              string filenamestring = Encoding.ASCII.GetString(filename).Trim((char)0);

                              // A name that resolves outside the chosen folder, such as one
                              // starting with "..\", fails the prefix test, and that entry is
                              // skipped without a message.
                              string targetpath = Path.GetFullPath(Path.Combine(basefolder, filenamestring));
                              if (!targetpath.StartsWith(basefolder, StringComparison.OrdinalIgnoreCase))
                                  {
                                      continue;
                                  }

                          // An existing file with the same name is overwritten. The archive is
                          // reopened for every entry rather than kept open across the loop.
                          using (var writer = new BinaryWriter(File.Open(targetpath, FileMode.Create)))
                             {
                                byte[] Filesizebytes = new byte[4];
                                byte[] Offset = new byte[4];
                                Array.Copy(MyGlobals.VolFileInfos[i],32,Filesizebytes, 0, 4);
                                Array.Copy(MyGlobals.VolFileInfos[i],36, Offset, 0, 4);

                             // The absolute start is the relative offset plus EndOfHeader, as in
                             // the single-file extract.
                             int absoffset = (longBytearrayToInterger(Offset) +longBytearrayToInterger(MyGlobals.EndOfHeader));

                            byte[] extrbytes;
                                using (var reader = new BinaryReader(File.Open(MyGlobals.VolFilepath, FileMode.Open)))    
                                    {
                                        
                                        reader.BaseStream.Seek(absoffset, SeekOrigin.Begin);
                                        extrbytes = reader.ReadBytes(longBytearrayToInterger(Filesizebytes));
                                     
                            // Decodes each byte with the header key before writing; ReadBytes may
                            // have returned fewer bytes than the stored size if the archive ends
                            // early.
                            for (int j = 0; j < extrbytes.Length; j++)
                                                {
                                                    extrbytes[j] = (byte)(extrbytes[j] ^MyGlobals.XORkey);
                                                }
                                        
                                        
                                        writer.Write(extrbytes);
                                    }
                             }
                      }
                      // Shown once after the loop, even when some entries were skipped.
                      MessageBox.Show("Files extracted.");
                }
        }

    }
}
