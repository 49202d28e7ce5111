/*
 * Provides a RichTextBox whose bindable File property loads an RTF file into the control whenever
 * the property changes. The registered change callback passes the new path and the control's
 * FlowDocument to ReadFile. ReadFile replaces the whole document when the file exists and
 * otherwise leaves the document untouched.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Just_a_Tool.helper
{
   public class RichTextFile : RichTextBox
   {
      /// <summary>
      /// The callback runs only when the value actually changes, so assigning the same path again
      /// does not reload the file.
      /// </summary>
      public static DependencyProperty FileProperty =
      DependencyProperty.Register("File", typeof(string), typeof(RichTextFile), new PropertyMetadata(OnFileChanged));

      public string File
      {
         get { return (string)GetValue(FileProperty); }
         set { SetValue(FileProperty, value); }
      }

      // ====================================================================================
      // Event handler
      // ====================================================================================

      private static void OnFileChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var richTextFile = d as RichTextFile;
         if (d == null) { return; }

         ReadFile(richTextFile.File, richTextFile.Document);
      }

      // ====================================================================================
      // Read and Write
      // ====================================================================================

      private static void ReadFile(string inFilename, FlowDocument inFlowDocument)
      {
         if (System.IO.File.Exists(inFilename))
         {
            // Because the range spans the document from start to end, Load replaces all existing
            // content instead of inserting into it.
            TextRange range = new TextRange(inFlowDocument.ContentStart, inFlowDocument.ContentEnd);
            // FileShare.Read lets other readers open the file while it loads.
            // The stream is closed even when the content is not valid RTF.
            using (FileStream fStream = new FileStream(inFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
               range.Load(fStream, DataFormats.Rtf);
            }
         }

      }
   }
}
