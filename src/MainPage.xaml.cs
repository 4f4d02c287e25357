/*
 * Lets the user pick JPEG or PNG photos, encodes them as an animated GIF in memory, and opens an
 * Upload window with that GIF, the name typed into txtFileName and the saved login.
 * btnSelect_Click fills _sourceImages, and btnPublish_Click refuses to go on while it is empty.
 * The login comes from Data.txt in isolated storage. When that file is missing, a Login window is
 * shown, and the upload starts only if the window closes with DialogResult true and Data.txt can
 * then be read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using gifenc;

namespace VideoGif
{
    public partial class MainPage : UserControl
    {
        List<SourceImage> _sourceImages = new List<SourceImage>();
        string _strUserName = "";
        string _strPassword = "";

        public MainPage()
        {
            InitializeComponent();
            btnSelect.Content = (Application.Current as App).strbinding.strSelPhotosTooltip;
            label1.Content = (Application.Current as App).strbinding.strFileName;
            btnPublish.Content = (Application.Current as App).strbinding.strPublish;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            new Adver().Show();
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            dialog.Filter = "Images (*.jpg;*.png)|*.jpg;*.jpeg;*.png";
            if (dialog.ShowDialog() == true)
            {
                // The earlier selection is dropped only once the dialog is accepted, so cancelling
                // keeps it.
                _sourceImages.Clear();
                foreach (FileInfo file in dialog.Files)
                {
                    SourceImage image = new SourceImage();
                    image.Filename = file.Name;
                    image.Src = file.OpenRead();
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.SetSource(image.Src);
                    // Publishing later reads only Wb, so each photo is decoded here, at selection
                    // time.
                    image.Wb = new WriteableBitmap(bitmap);
                    _sourceImages.Add(image);
                }
            }
        }

        private void btnPublish_Click(object sender, RoutedEventArgs e)
        {
            if (_sourceImages.Count == 0)
            {
                MessageBox.Show((Application.Current as App).strbinding.strPhotoNotSel);
                return;
            }

            MemoryStream stream = new MemoryStream();
            new AnimatedGifEncoder(new SampleEffect()).Encode(_sourceImages.Select(image => image.Wb), stream);
            // The stream is rewound after encoding so that whoever reads it next starts from the
            // first byte, not from the end that encoding left.
            stream.Position = 0;

            if (ReadLogin())
            {
                StartUpload(stream);
                return;
            }
            Login login = new Login();
            login.MessageBoxChange += (s, args) => MessageBox.Show((Application.Current as App)._AppMessageContent);
            // The handler captures the stream encoded above, so a login first and an upload
            // afterwards still send the same GIF.
            login.Closed += (s, args) =>
            {
                if (login.DialogResult == true && ReadLogin())
                {
                    StartUpload(stream);
                }
            };
            login.Show();
        }

        private void StartUpload(Stream stream)
        {
            new Upload(Environment.TickCount, stream, txtFileName.Text, _strUserName, _strPassword).Show();
        }

        // The login that Login stores in Data.txt as "UserName:U;Password:;" (no password is kept).
        private bool ReadLogin()
        {
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!iso.FileExists("Data.txt"))
                {
                    return false;
                }
                using (StreamReader reader = new StreamReader(new IsolatedStorageFileStream("Data.txt", FileMode.Open, iso)))
                {
                    // Only the first line is read. For example, "UserName:ann;Password:;" splits
                    // into "UserName:ann", "Password:" and "", which gives the user name ann and
                    // an empty password.
                    string[] parts = reader.ReadLine().Split(';');
                    _strUserName = parts[0].Substring("UserName:".Length);
                    _strPassword = parts[1].Substring("Password:".Length);
                    return true;
                }
            }
        }
    }
}
