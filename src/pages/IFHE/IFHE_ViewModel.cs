/*
 * A view model for a calculator that takes a caliber in millimetres as text and produces two
 * penetration values as display strings. It also drives an info label's visibility, colour and
 * text. The Calculate command passes its parameter to calculate. calculate validates the text,
 * shows a red message and clears both results on bad input, and otherwise reports the caliber and
 * fills both results. Each public property setter except Default raises PropertyChanged only when
 * the value differs.
 */
using System;
using System.Windows.Input;

namespace Just_a_Tool.pages.IFHE
{
   internal class IFHE_ViewModel : BaseViewModel
   {


      private IFHE_Model _model = new IFHE_Model();

      public ICommand Calculate { get; set; }

      private bool canExecute = true;
      private string _infoLabelVisibility { get; set; }

      private string _infoLabelForeground { get; set; }

      private string _infoLabelContent { get; set; }

      private string _penWithoutIFHE { get; set; }


      private string _penWithIFHE { get; set; }


      public IFHE_ViewModel()
      {
         // canExecute is not changed anywhere in this class, so the command stays enabled.
         Calculate = new RelayCommand(calculate, param => canExecute);
         InfoLabelVisibility = "Hidden";
         InfoLabelForeground = "AntiqueWhite";
         
      }

      /// <summary>
      /// Default has no change notification of its own, so calculate raises it by name after
      /// clearing it.
      /// </summary>
      public string Default
      {
         get;
         set;
      }


      public string InfoLabelVisibility
      {
         get { return _infoLabelVisibility; }
         set
         {
            if (_infoLabelVisibility != value)
            {
               _infoLabelVisibility = value;
               OnPropertyChanged("InfoLabelVisibility");
            }
         }
      }



      public string InfoLabelForeground
      {
         get { return _infoLabelForeground; }
         set
         {
            if (_infoLabelForeground != value)
            {
               _infoLabelForeground = value;
               OnPropertyChanged("InfoLabelForeground");
            }
         }
      }


      public string InfoLabelContent
      {
         get { return _infoLabelContent; }
         set
         {
            if (_infoLabelContent != value)
            {
               _infoLabelContent = value;
               OnPropertyChanged("InfoLabelContent");
            }
         }
      }

      public string IFHEText
      {
         get
         {
            return _model.IFHEContent;
         }
         set
         {
            if (_model.IFHEContent != value)
            {
               _model.IFHEContent = value;
               OnPropertyChanged("IFHEText");
            }
         }
      }

      public string PenWithoutIFHE
      {
         get
         {
            return _penWithoutIFHE;
         }
         set
         {
            if (_penWithoutIFHE != value)
            {
               _penWithoutIFHE = value;
               OnPropertyChanged("PenWithoutIFHE");
            }
         }
      }

      public string PenWithIFHE
      {
         get
         {
            return _penWithIFHE;
         }
         set
         {
            if (_penWithIFHE != value)
            {
               _penWithIFHE = value;
               OnPropertyChanged("PenWithIFHE");
            }
         }
      }

      public void calculate(object obj)
      {
         // A null parameter throws here, outside the try block.
         string actualText = obj.ToString();
         double caliber = 1;
         bool Error = true;

         Default = "";
         InfoLabelVisibility = "Hidden";
         OnPropertyChanged("Default");

         // Inputs longer than three characters are rejected before parsing: 999 and 1.5 pass this
         // check, while 1000 and 12.5 do not. This branch has no return; the results are skipped
         // because Error stays true.
         if (actualText.Length > 3)
         {
            InfoLabelForeground = "Red";
            InfoLabelContent = "only a number between 1 - 999 is allowed !!";
            InfoLabelVisibility = "Visible";
            PenWithIFHE = "";
            PenWithoutIFHE = "";
            Error = true;
         }

         else
         {
            try
            {
               // Parsing uses the current culture. Empty or non-numeric text throws and lands in
               // the catch block.
               caliber = double.Parse(actualText);

               // Zero and negative numbers such as -5 fit the length limit and parse, so they are
               // rejected here.
               if (caliber <= 0)
               {
                  InfoLabelForeground = "Red";
                  InfoLabelContent = "only a number between 1 - 999 is allowed !!";
                  InfoLabelVisibility = "Visible";
                  PenWithIFHE = "";
                  PenWithoutIFHE = "";
                  Error = true;
                  return;
               }
               Error = false;
            }

            catch
            {
               InfoLabelForeground = "Red";
               InfoLabelContent = "only numbers are allowed !!";
               InfoLabelVisibility = "Visible";
               PenWithIFHE = "";
               PenWithoutIFHE = "";
               Error = true;
               return;
            }
         }

         if (!Error)
         {
            InfoLabelForeground = "AntiqueWhite";
            InfoLabelContent = "you entered a caliber of " + caliber.ToString() + " mm";
            InfoLabelVisibility = "Visible";

            double PenWithIFHEd;
            // For 203 mm: 203 / 6 = 33.83, which rounds to 34, and 34 × 1.3 = 44.2, shown as 34.00
            // mm and 44.20 mm. Math.Round rounds halves to even, so 15 mm gives 2.5 and then 2.
            double PenWithoutIFHEd = caliber / 6;
            PenWithoutIFHEd = Math.Round(PenWithoutIFHEd, 0);
            PenWithIFHEd = PenWithoutIFHEd * 1.3;
            PenWithoutIFHE = PenWithoutIFHEd.ToString("0.00") + " mm";
            PenWithIFHE = PenWithIFHEd.ToString("0.00") + " mm";
         }
      }
   }
}
