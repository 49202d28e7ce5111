/*
 * Checks the IFHE view model from start to finish. Each test builds it the way the page does, from
 * a copy of the shipped ifhe.xml, runs its Calculate command with a caliber string and compares
 * the text properties the page binds to. The rejection test runs a valid caliber first, so its
 * empty results show that bad input clears earlier output.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Just_a_Tool.pages.IFHE;
using Xunit;

namespace Just_a_Tool.Tests
{
    public class IFHETests
    {
        /// <summary>
        /// Resolved from the test's base directory, so ifhe.xml must sit in a database folder
        /// beside the test binaries.
        /// </summary>
        private static readonly string ShippedFile =
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "database", "ifhe.xml");

        /// <summary>
        /// Creates the view model as the IFHE page does. IFHE_Model reads
        /// "&lt;working dir&gt;.\database\ifhe.xml"; Windows drops the folder name's trailing dot,
        /// Mono keeps it, so the shipped file is copied to where Mono looks.
        /// </summary>
        private static IFHE_ViewModel CreateViewModel()
        {
            string folder = Environment.CurrentDirectory + "./database";
            Directory.CreateDirectory(folder);
            // Overwriting lets every test copy again into the same folder without failing on the
            // earlier copy.
            File.Copy(ShippedFile, Path.Combine(folder, "ifhe.xml"), true);
            return new IFHE_ViewModel();
        }

        [Fact]
        public void ShowsTheTextAndCalculatesThePenetrationOfTheCaliber()
        {
            var viewModel = CreateViewModel();

            viewModel.Calculate.Execute("152");

            Assert.Equal(XDocument.Load(ShippedFile).Root.Value, viewModel.IFHEText);
            Assert.Equal("25.00 mm", viewModel.PenWithoutIFHE);
            // The expected value with IFHE is 1.3 times the one without: 25.00 × 1.3 = 32.50.
            Assert.Equal("32.50 mm", viewModel.PenWithIFHE);
            Assert.Equal("you entered a caliber of 152 mm", viewModel.InfoLabelContent);
            Assert.Equal("Visible", viewModel.InfoLabelVisibility);
        }

        /// <summary>
        /// One case is not a number at all, one lies above the allowed range of 1 to 999 and one
        /// lies below it.
        /// </summary>
        [Theory]
        [InlineData("", "only numbers are allowed !!")]
        [InlineData("1000", "only a number between 1 - 999 is allowed !!")]
        [InlineData("-1", "only a number between 1 - 999 is allowed !!")]
        public void RejectsTheInputAndClearsBothResults(string caliber, string message)
        {
            var viewModel = CreateViewModel();
            viewModel.Calculate.Execute("152");

            viewModel.Calculate.Execute(caliber);

            Assert.Equal(message, viewModel.InfoLabelContent);
            Assert.Equal("Visible", viewModel.InfoLabelVisibility);
            Assert.Equal("Red", viewModel.InfoLabelForeground);
            Assert.Equal("", viewModel.PenWithoutIFHE);
            Assert.Equal("", viewModel.PenWithIFHE);
        }
    }
}
