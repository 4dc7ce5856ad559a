/*
 * Reads flow records from the XML file workflow_pa.txt into arrData and sorts them by sequence. It
 * then draws one WorkflowNode per record on WorkflowCanvas and links each node to the nodes named
 * in its previous attribute. Hovering a node shows its details in a popup. While the nodes are
 * drawn, a loading window is shown. One second later, a timer tick hides it, shows the canvas and
 * writes a DocX Word file with one section per record, ending with a PNG snapshot of the canvas.
 * arrData and workflowTitle are filled by InitializeWorkflow, and everything later in the file
 * reads them, so parsing must run first.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using WorkflowPreview.Properties;
using System.Reflection;
using System.Diagnostics;
using System.Xml;
using System.Windows.Threading;
using Novacode;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace WorkflowPreview
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Struct to save every value of tag for each workflow node
        /// </summary>
        struct WorkflowData
        {
            /// <summary>
            /// Records with equal sequence share one canvas column, and the column advances when
            /// the sequence changes.
            /// </summary>
            public int wf_sequence;
            public int wf_score;
            public string wf_id;
            public string wf_name;
            /// <summary>
            /// Holds "000", a single node id, or several ids joined by '|'. DrawingWorkflowLine
            /// draws a line to each id it names.
            /// </summary>
            public string wf_previous;
            /// <summary>
            /// Contains any of the letters I, C and A. DrawingWorkflowNode uses them to black out
            /// flags, and NodeMouseEnter turns them into "Input", "Check" and "Approve".
            /// </summary>
            public string wf_action;
            /// <summary>
            /// Only characters 0 and 3 are read, as 'Y' or not, so the value needs at least four
            /// characters or DrawingWorkflowNode throws IndexOutOfRangeException.
            /// </summary>
            public string wf_flag;
            public string wf_product;
        };

        string workflowTitle;
        /// <summary>
        /// Filled by InitializeWorkflow and re-sorted by sequence in the window Loaded handler.
        /// DrawingWorkflowNode and CreateDocumentation index it by position.
        /// </summary>
        List<WorkflowData> arrData = new List<WorkflowData>();
        int windowWidth;
        int windowHeight;
        /// <summary>
        /// Shown when the canvas loads and closed on the first timer tick. It is also closed when
        /// the main window closes.
        /// </summary>
        LoadingWindow loadingWindow = new LoadingWindow();
        /// <summary>
        /// Runs only once: it is started in WorkflowCanvas_Loaded and stopped at the end of its own
        /// tick.
        /// </summary>
        DispatcherTimer winTimer = new DispatcherTimer();
        Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();

        public MainWindow()
        {
            InitializeComponent();
            // These routed events are raised by WorkflowNode controls and handled here for every
            // node, so no per-node subscription is needed.
            this.AddHandler(WorkflowNode.NodeMouseDownEvent, new RoutedEventHandler(NodeMouseDown));
            this.AddHandler(WorkflowNode.NodeMouseEnterEvent, new RoutedEventHandler(NodeMouseEnter));
            this.AddHandler(WorkflowNode.NodeMouseLeaveEvent, new RoutedEventHandler(NodeMouseLeave));
            // Convert.ToInt32 rounds the double screen size. windowHeight later sets the middle
            // row in DrawingWorkflowNode.
            windowHeight = Convert.ToInt32(System.Windows.SystemParameters.PrimaryScreenHeight);
            windowWidth = Convert.ToInt32(System.Windows.SystemParameters.PrimaryScreenWidth);
            winTimer.Tick += new EventHandler(winTimer_Tick);
        }

        /// <summary>
        /// Perform when Preview Window Is Loaded
        /// </summary>
        void WorkflowPreviewWindow_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeWorkflow();
            // OrderBy is a stable sort, so records with equal sequence keep their file order. That
            // order decides which record is first, and so placed in the middle row, in its column.
            arrData = arrData.OrderBy(x => x.wf_sequence).ToList();
        }

        void WorkflowPreviewWindow_Closing(object sender, CancelEventArgs e)
        {
            loadingWindow.Close();
        }

        /// <summary>
        /// Perform when Canvas Workflow Is Loaded
        /// </summary>
        void WorkflowCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            loadingWindow.LoadingProgress.Content = "Initiating Workflow...";
            loadingWindow.Show();
            // Nodes must be on the canvas before lines are drawn, because DrawingWorkflowLine
            // finds them by walking the canvas's visual tree.
            DrawingWorkflowNode();
            DrawingWorkflowLine();
            // The export runs in the tick a second later, by which time layout has given the
            // canvas its ActualWidth and ActualHeight.
            winTimer.Interval = new TimeSpan(0, 0, 1);
            winTimer.Start();
            loadingWindow.LoadingProgress.Content = "Drawing Workflow...";
        }

        /// <summary>
        /// Handler when Window Timer ticked
        /// </summary>
        void winTimer_Tick(object sender, EventArgs e)
        {
            loadingWindow.Close();
            WorkflowCanvas.Visibility = Visibility.Visible;
            // kode ini harus di aktifkan ketika di publish agar print pdf berwarna background putih.
            BrushConverter brushConverter = new BrushConverter();
            // The brush is white only while CreateDocumentation renders the canvas to PNG, then
            // the earlier brush is set back.
            WorkflowCanvas.Background = (System.Windows.Media.Brush)brushConverter.ConvertFrom("#FFFFFFFF");
            CreateDocumentation();
            WorkflowCanvas.Background = (System.Windows.Media.Brush)brushConverter.ConvertFrom("#FFCED4DD");
            // Stopping here keeps the document from being rebuilt on every second.
            winTimer.Stop();
        }


        /// <summary>
        /// Function to generate workflow tag from workflow_pa.txt
        /// </summary>
        public void InitializeWorkflow()
        {
            //load data from XML workflow_pa.txt
            using (XmlReader xml = XmlReader.Create(@"./workflow_pa.txt"))
            {
                // Reads the file as a forward-only stream and checks every start element by name.
                // Any other element is ignored.
                while (xml.Read())
                {
                    if (xml.IsStartElement())
                    {
                        if (xml.Name == "workflow")
                        {
                            string verNumber = executingAssembly.GetName().Version.ToString();
                            // With AssemblyVersion "1.0.*", the title reads like "Name -
                            // 1.0.5123.20145". A missing name attribute throws
                            // NullReferenceException on ToString.
                            workflowTitle = xml.GetAttribute("name").ToString();
                            WorkflowPreviewWindow.Title = workflowTitle + " - " + verNumber;
                        }

                        if (xml.Name == "flow")
                        {
                            WorkflowData flowData = new WorkflowData();
                            // Each of the eight attributes is required. A missing one throws
                            // NullReferenceException, and a non-integer sequence or score throws
                            // FormatException.
                            flowData.wf_sequence = int.Parse(xml.GetAttribute("sequence").ToString());
                            flowData.wf_score = int.Parse(xml.GetAttribute("score").ToString());
                            flowData.wf_id = xml.GetAttribute("id").ToString();
                            flowData.wf_name = xml.GetAttribute("name").ToString();
                            flowData.wf_previous = xml.GetAttribute("previous").ToString();
                            flowData.wf_action = xml.GetAttribute("action").ToString();
                            flowData.wf_flag = xml.GetAttribute("flag").ToString();
                            flowData.wf_product = xml.GetAttribute("product").ToString();
                            arrData.Add(flowData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Function to drawing Workflow Node in Canvas
        /// </summary>
        private void DrawingWorkflowNode()
        {
            loadingWindow.LoadingProgress.Content = "Drawing Workflow Node...";
            int data_count = arrData.Count();

            int currentSequence = 0;
            int previousSequence = 0;
            string wf_id = "";
            string wf_prev = "";
            string currentId = "";
            int y_coordinate = 0;
            int count_canvas_x = 0;
            // The first node of each sequence sits at one third of the screen height, and the
            // other nodes in that sequence stack above and below it.
            int y_offset = windowHeight / 3;
            int x_offset = 220;
            int y_coordinate_offset = 130;
            int count_node_y = 0;
            int x_coordinate_document_offset = 0;

            // Perfoming each flow that loaded from data(array ArrData) from workflow_pa.txt
            for (int x = 0; x < data_count; x++)
            {
                WorkflowNode node = new WorkflowNode();
                node.Name = arrData[x].wf_id;
                node.FlowLabel.Content = arrData[x].wf_name;
                node.Tag = arrData[x];

                string actionFlag = arrData[x].wf_action;
                // A new BitmapImage of the same pack resource is built for each node and assigned
                // to each flag that must show black.
                Uri bitmapPath = new Uri("pack://application:,,,/Resources/nano-black.png");
                BitmapImage blackNano = new BitmapImage(bitmapPath);

                // Each action letter missing from wf_action turns its flag black. For example,
                // "IA" keeps blue and pink and blackens green.
                if (actionFlag.IndexOf('I') == -1)
                {
                    node.FlagBlue.Source = blackNano;
                }

                if (actionFlag.IndexOf('C') == -1)
                {
                    node.FlagGreen.Source = blackNano;
                }

                if (actionFlag.IndexOf('A') == -1)
                {
                    node.FlagPink.Source = blackNano;
                }

                if (arrData[x].wf_flag[0] != 'Y')
                {
                    node.Trash.Visibility = Visibility.Hidden;
                }

                if (arrData[x].wf_flag[3] != 'Y')
                {
                    node.Branch.Visibility = Visibility.Hidden;
                }

                /**
                 * Algorithm for drawing a flow
                */
                currentSequence = arrData[x].wf_sequence;
                wf_id = arrData[x].wf_id;
                wf_prev = arrData[x].wf_previous;
                // A new sequence starts a column, and its first node goes to the middle row. For
                // example, sequence 1 with previous "000" stays at left 0, then sequence 2 moves
                // to left 220, and sequence 3 to 440. Because previousSequence starts at 0, a
                // first record with sequence 0 takes the stacked branch and is placed at top 0.
                if (currentSequence != previousSequence)
                {
                    count_node_y = 0;
                    // A new sequence whose first node has previous "000" stays in the current
                    // column instead of advancing.
                    if (wf_prev != "000")
                    {
                        count_canvas_x++;
                    }
                    y_coordinate = y_offset;
                    previousSequence = currentSequence;
                    currentId = wf_id;
                }
                else if (currentSequence == previousSequence)
                {
                    y_coordinate = (count_node_y) * y_coordinate_offset;
                    count_node_y++;
                    // A stacked row that would come within 130 of the middle row, and every row below
                    // it, is pushed two rows down, so all rows stay 130 apart and clear of the middle.
                    // With a 768-high screen, y_offset is 256. Stacked steps then get 0, then 130
                    // pushed to 390, then 260 pushed to 520, then 390 pushed to 650.
                    if (y_coordinate > y_offset - y_coordinate_offset)
                    {
                        y_coordinate = (count_node_y + 1) * y_coordinate_offset;
                    }
                }

                // The left position is the column number times 220, so columns are 220 apart.
                Canvas.SetLeft(node, (count_canvas_x * x_offset) + x_coordinate_document_offset);
                Canvas.SetTop(node, y_coordinate);
                Panel.SetZIndex(node, 10);
                WorkflowCanvas.Children.Add(node);
            }
        }

        /// <summary>
        /// Function to drawing Workflow Line
        /// </summary>
        private void DrawingWorkflowLine()
        {
            loadingWindow.LoadingProgress.Content = "Drawing Workflow Line...";
            // Compares every node with every node, n² pairs in all, and reads the line targets
            // from child1's record.
            foreach (WorkflowNode child1 in FindVisualChildren<WorkflowNode>(WorkflowCanvas))
            {
                foreach (WorkflowNode child2 in FindVisualChildren<WorkflowNode>(WorkflowCanvas))
                {
                    WorkflowData data1 = (WorkflowData)child1.Tag;
                    string data1_prev = data1.wf_previous;
                    // A value such as "F01|F02" is split, and child1 is linked to each node whose
                    // Name equals one of the parts.
                    if (data1_prev.IndexOf('|') != -1)
                    {
                        string[] data_wf_prev = data1_prev.Split('|');
                        for (int x = 0; x < data_wf_prev.Count(); x++)
                        {
                            if (child2.Name == data_wf_prev[x])
                            {
                                WorkflowPath.Children.Add(child1.LinkTo(child2));
                                Debug.WriteLine(child1.Name + " prev : " + child2.Name);
                            }
                        }

                    }
                    // A previous value naming one id links by whole-string match. "000" links only
                    // if some node is named "000".
                    if (child2.Name == data1_prev)
                    {
                        WorkflowPath.Children.Add(child1.LinkTo(child2));
                        Debug.WriteLine(child1.Name + " prev : " + child2.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Function handling Node Mouse Down
        /// </summary>
        private void NodeMouseDown(object source, RoutedEventArgs args)
        {
            WorkflowNode node = (WorkflowNode)args.Source;
        }

        /// <summary>
        /// Function handling Node Mouse Enterance
        /// </summary>
        private void NodeMouseEnter(object source, RoutedEventArgs args)
        {
            // Tag holds the WorkflowData copy set in DrawingWorkflowNode, so the popup shows the
            // record as it was parsed.
            WorkflowNode node = (WorkflowNode)args.Source;
            WorkflowData dataNode = (WorkflowData)node.Tag;
            string action = "";
            if (dataNode.wf_action.IndexOf('I') != -1) action += "Input, ";
            if (dataNode.wf_action.IndexOf('C') != -1) action += "Check, ";
            if (dataNode.wf_action.IndexOf('A') != -1) action += "Approve, ";
            // This strips the trailing ", " from the last action. If wf_action holds none of I, C
            // or A, action stays empty.
            action = action.TrimEnd(',', ' ');
            // The popup opens on enter and is closed by NodeMouseLeave, so it shows for one node
            // at a time as the mouse moves.
            node.WorkflowDetail.IsOpen = true;
            node.DetailCode.Content = dataNode.wf_id;
            node.DetailName.Content = dataNode.wf_name;
            node.DetailSequence.Content = dataNode.wf_sequence;
            node.DetailScore.Content = dataNode.wf_score;
            node.DetailPrevious.Content = dataNode.wf_previous;
            node.DetailAction.Content = action;
            node.DetailFlag.Content = dataNode.wf_flag;
            node.DetailProduct.Content = dataNode.wf_product;
        }

        /// <summary>
        /// Function handling Node Mouse Leave
        /// </summary>
        private void NodeMouseLeave(object source, RoutedEventArgs args)
        {
            WorkflowNode node = (WorkflowNode)args.Source;
            node.WorkflowDetail.IsOpen = false;
        }

        /// <summary>
        /// Perform when Documentation Print Start
        /// </summary>
        public void CreateDocumentation()
        {
            // The path is relative to the working directory, so a workflow name with characters
            // not allowed in file names makes DocX.Create fail.
            string documentDestination = @".\Docummentation-" + workflowTitle + ".docx";
            DocX document = DocX.Create(documentDestination);


            Novacode.Formatting titleFormatting = new Novacode.Formatting();
            titleFormatting.FontFamily = new System.Drawing.FontFamily("Calibri");
            titleFormatting.Size = 18D;
            titleFormatting.Position = 12;
            // workflowTitle is set only by a "workflow" element. Without one it stays null, and
            // ToUpper throws.
            Paragraph title = document.InsertParagraph(workflowTitle.ToUpper(), false, titleFormatting);
            title.Alignment = Alignment.center;

            int workflowNodeCount = arrData.Count();


            Novacode.Formatting nameFormatting = new Novacode.Formatting();
            nameFormatting.FontFamily = new System.Drawing.FontFamily("Calibri");
            nameFormatting.Bold = true;
            nameFormatting.Size = 12D;

            Novacode.Formatting contentFormatting = new Novacode.Formatting();
            contentFormatting.FontFamily = new System.Drawing.FontFamily("Calibri");
            contentFormatting.Size = 11D;

            for (int x = 0; x < workflowNodeCount; x++)
            {
                // A section break comes before each record, so the title is alone in the first
                // section and each record starts its own.
                document.InsertSectionPageBreak();
                document.InsertParagraph(Environment.NewLine);
                Paragraph nameParagraph = document.InsertParagraph(arrData[x].wf_name, false, nameFormatting);
                nameParagraph.Alignment = Alignment.left;
                document.InsertParagraph(Environment.NewLine);
                document.InsertParagraph("Workflow ID / Code : " + arrData[x].wf_id, false, contentFormatting);
                document.InsertParagraph("Workflow Name : " + arrData[x].wf_name, false, contentFormatting);
                document.InsertParagraph("Product : " + arrData[x].wf_product, false, contentFormatting);
                document.InsertParagraph("Score : " + arrData[x].wf_score, false, contentFormatting);
                document.InsertParagraph("Previous : " + arrData[x].wf_previous, false, contentFormatting);
                document.InsertParagraph("Flag : " + arrData[x].wf_flag, false, contentFormatting);
                document.InsertParagraph("Action : " + arrData[x].wf_action, false, contentFormatting);
                document.InsertParagraph("Sequence : " + arrData[x].wf_sequence, false, contentFormatting);
                document.InsertParagraph("Description : ");
                document.InsertParagraph("Lorem ipsum dolor sit amet, consectetur adipisicing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua. Ut enim ad minim veniam, quis nostrud exercitation ullamco laboris nisi ut aliquip ex ea commodo consequat. Duis aute irure dolor in reprehenderit in voluptate velit esse cillum dolore eu fugiat nulla pariatur. Excepteur sint occaecat cupidatat non proident, sunt in culpa qui officia deserunt mollit anim id est laborum.");
                document.InsertParagraph("Sed ut perspiciatis unde omnis iste natus error sit voluptatem accusantium doloremque laudantium, totam rem aperiam, eaque ipsa quae ab illo inventore veritatis et quasi architecto beatae vitae dicta sunt explicabo. Nemo enim ipsam voluptatem quia voluptas sit aspernatur aut odit aut fugit, sed quia consequuntur magni dolores eos qui ratione voluptatem sequi nesciunt. Neque porro quisquam est, qui dolorem ipsum quia dolor sit amet, consectetur, adipisci velit, sed quia non numquam eius modi tempora incidunt ut labore et dolore magnam aliquam quaerat voluptatem. Ut enim ad minima veniam, quis nostrum exercitationem ullam corporis suscipit laboriosam, nisi ut aliquid ex ea commodi consequatur? Quis autem vel eum iure reprehenderit qui in ea voluptate velit esse quam nihil molestiae consequatur, vel illum qui dolorem eum fugiat quo voluptas nulla pariatur?");
            }

            // Adding background image
            document.InsertSectionPageBreak();
            document.InsertParagraph("Summary : ");
            // The snapshot is written to the working directory, replacing any earlier file, and is
            // then read back by AddImage.
            string bgImage = @"./itemp.png";
            ExportToPng(WorkflowCanvas, bgImage);
            Novacode.Image image = document.AddImage(bgImage);
            Paragraph p1 = document.InsertParagraph("", false);
            Picture pic1 = image.CreatePicture();
            p1.InsertPicture(pic1 ,0);
            // Nothing reaches disk until Save, so an exception earlier in this method leaves no
            // .docx, though itemp.png may already exist.
            document.Save();
        }

        /// <summary>
        /// Function to exporting canvas into png
        /// </summary>
        public void ExportToPng(Canvas surface, string path)
        {
            // A null path returns before the transform is touched, so the canvas is left as it
            // was.
            if (path == null) return;

            // Store Transform
            Transform beginingTransform = surface.LayoutTransform;
            // Temporarily remove transform so we don't clip it
            surface.LayoutTransform = null;

            //// Calc size required to show whole image
            System.Windows.Size sizeRequired = new System.Windows.Size(surface.ActualWidth, surface.ActualHeight);
            //// Set rectangle to this size
            surface.Measure(sizeRequired);
            // Arranging at the origin with the canvas's own size lets RenderTargetBitmap draw it
            // from (0,0) without its offset in the window.
            surface.Arrange(new Rect(sizeRequired));

            // Render surface at that size
            RenderTargetBitmap renderBitmap =
                new RenderTargetBitmap((int)sizeRequired.Width, (int)sizeRequired.Height, 96d, 96d, PixelFormats.Pbgra32);
            renderBitmap.Render(surface);

            // craete a file stream and save the data into a png file.
            using (FileStream outStream = new FileStream(path, FileMode.Create))
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
                // The using block closes the stream once the PNG is written, before DocX reads the
                // file.
                encoder.Save(outStream);
            }

            // Restore Transform
            surface.LayoutTransform = beginingTransform;
        }

        /// <summary>
        /// Function to Resize image
        /// </summary>
        public void ResizeImage(double scaleFactor, string inImage, string outImage)
        {
            // Image.FromFile keeps the input file open until img is disposed at the end, so
            // outImage must be a different path.
            System.Drawing.Image img = System.Drawing.Image.FromFile(inImage);

            // scale the stuff, i wish there was a nicer way to scale while maintaining the aspect ratio like css does :(
            var newWidth = (int)(img.Width * scaleFactor);
            // Sizes are truncated. For example, 800×600 at 0.5 gives 400×300, and a factor that
            // yields zero width or height makes the Bitmap constructor throw.
            var newHeight = (int)(img.Height * scaleFactor);

            // create the bitmap that we will actually use and do the fancy work with
            var finalImage = new Bitmap(newWidth, newHeight);
            var graphic = Graphics.FromImage(finalImage);
            graphic.CompositingQuality = CompositingQuality.HighQuality;
            graphic.SmoothingMode = SmoothingMode.HighQuality;
            graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;

            // copy the image across!
            var resizeArea = new System.Drawing.Rectangle(0, 0, newWidth, newHeight);
            graphic.DrawImage(img, resizeArea);

            // save the img out
            finalImage.Save(outImage, img.RawFormat);

            // cleanup
            graphic.Dispose();
            finalImage.Dispose();
            img.Dispose();
        }

        /// <summary>
        /// Function to finding visual children
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            // Walks the visual tree depth first and yields every match. It also descends into
            // matching elements, so a T nested in a T is returned too.
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    // Each level of the tree adds its own enumerator, so deep trees cost one
                    // nested iterator per level.
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }
    }
}
