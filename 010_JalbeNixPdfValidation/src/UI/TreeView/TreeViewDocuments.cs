using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using JalbeNix.PdfValidation.PdfHandling;
using NLog;

namespace JalbeNix.PdfValidation.UI.TreeView
{
    /// <summary>
    /// The loaded pdf documents, each with its pages (shown or not, and how many copies), its
    /// layers and its colour separations. The check boxes are bound to the Enabled state of
    /// what they stand for, so a click switches it in the document. Every item of the tree
    /// carries its document in Tag; the top level items are the documents.
    /// </summary>
    public class TreeViewDocuments : System.Windows.Controls.TreeView
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly",
            typeof(bool), typeof(TreeViewDocuments), new PropertyMetadata(false));

        /// <summary>
        /// Turns a true IsReadOnly into a false IsEnabled of the check boxes and copy counts.
        /// </summary>
        private class NegationConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return !(bool)value;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return !(bool)value;
            }
        }

        private static readonly NegationConverter negation = new NegationConverter();

        /// <summary>
        /// With IsReadOnly set nothing can be switched.
        /// </summary>
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>
        /// The documents in the order they were added.
        /// </summary>
        public IEnumerable<PdfDocument> Documents
        {
            get { return Items.OfType<TreeViewItem>().Select(item => item.Tag).OfType<PdfDocument>().ToArray(); }
        }

        /// <summary>
        /// The document of the selected item, or null when nothing is selected.
        /// </summary>
        public PdfDocument SelectedDocument
        {
            get { return (SelectedItem as TreeViewItem)?.Tag as PdfDocument; }
        }

        /// <summary>
        /// The document with this file name (case ignored), or null.
        /// </summary>
        public PdfDocument GetDocument(string name)
        {
            return Documents.FirstOrDefault(doc => string.Equals(doc.FileName, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Adds the document with its pages, its layers (if it has any) and its separations.
        /// </summary>
        public void AddDocument(PdfDocument document)
        {
            var documentItem = new TreeViewItem
            {
                Header = Path.GetFileName(document.FileName),
                ToolTip = document.FileName,
                Tag = document,
                IsExpanded = true
            };

            var pagesItem = NewItem(document, "Pages");
            pagesItem.IsExpanded = true;
            foreach (var page in document.Pages)
            {
                pagesItem.Items.Add(NewPageItem(document, page));
            }
            documentItem.Items.Add(pagesItem);

            var layers = document.Layers;
            if (layers != null)
            {
                var layersItem = NewCheckItem(document, "Layers", layers, EnabledOf(typeof(IPdfLayerComposit)));
                AddLayers(document, layersItem, layers);
                documentItem.Items.Add(layersItem);
            }

            var separations = document.Separations?.GetDocumentSeparations();
            if (separations != null && separations.Length != 0)
            {
                var separationsItem = NewItem(document, "Separations");
                foreach (var separation in separations)
                {
                    separationsItem.Items.Add(NewCheckItem(document, separation.Name, separation, EnabledOf(typeof(PdfSeparation))));
                }
                documentItem.Items.Add(separationsItem);
            }

            Items.Add(documentItem);
        }

        /// <summary>
        /// Removes the document's item. The document itself is left as it is.
        /// </summary>
        public void RemoveDocument(PdfDocument document)
        {
            var item = Items.OfType<TreeViewItem>().FirstOrDefault(i => i.Tag == document);
            if (item != null)
            {
                Items.Remove(item);
            }
        }

        private void AddLayers(PdfDocument document, TreeViewItem parentItem, IPdfLayerComposit parent)
        {
            foreach (var layer in parent.GetChildren())
            {
                var name = string.IsNullOrEmpty(layer.Name) ? "-" : layer.Name;
                var item = NewCheckItem(document, name, layer, EnabledOf(typeof(IPdfLayerComposit)));
                if (layer.HasChildren())
                {
                    AddLayers(document, item, layer);
                }
                parentItem.Items.Add(item);
            }
        }

        /// <summary>
        /// The path of the Enabled property as the given type declares it, so the binding works
        /// for classes that are not public too.
        /// </summary>
        private static PropertyPath EnabledOf(Type type)
        {
            return new PropertyPath("(0)", type.GetProperty("Enabled"));
        }

        private static TreeViewItem NewItem(PdfDocument document, string header)
        {
            return new TreeViewItem { Header = header, Tag = document };
        }

        /// <summary>
        /// An item whose check box is bound two-way to the Enabled property of element; it is
        /// greyed while the tree is read-only.
        /// </summary>
        private TreeViewItem NewCheckItem(PdfDocument document, string text, object element, PropertyPath enabledPath)
        {
            var checkBox = new CheckBox { Content = text };
            checkBox.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty,
                new Binding { Source = element, Path = enabledPath, Mode = BindingMode.TwoWay });
            BindToReadOnly(checkBox);

            var item = NewItem(document, null);
            item.Header = checkBox;
            item.IsExpanded = true;
            return item;
        }

        /// <summary>
        /// A page: its check box, and the number of copies laid side by side.
        /// </summary>
        private TreeViewItem NewPageItem(PdfDocument document, PdfPage page)
        {
            string name = null;
            try
            {
                name = page.Name;
            }
            catch (Exception e)
            {
                logger.Warn(e, "No label for page {0} of {1}", page.PageNumber, document.FileName);
            }
            // Without a label the page is shown by its 1-based number.
            var text = string.IsNullOrEmpty(name) ? (page.PageNumber + 1).ToString() : name;

            var checkBox = new CheckBox { Content = text, VerticalAlignment = VerticalAlignment.Center };
            checkBox.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty,
                new Binding("Enabled") { Source = page, Mode = BindingMode.TwoWay });
            BindToReadOnly(checkBox);

            var copies = new TextBox { Width = 30, Margin = new Thickness(8, 0, 0, 0), ToolTip = "Copies" };
            copies.SetBinding(TextBox.TextProperty, new Binding("CopyCount")
            {
                Source = page,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                ValidationRules = { new CopyCountRule() }
            });
            BindToReadOnly(copies);

            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(checkBox);
            panel.Children.Add(copies);

            var item = NewItem(document, null);
            item.Header = panel;
            return item;
        }

        private void BindToReadOnly(FrameworkElement element)
        {
            element.SetBinding(IsEnabledProperty, new Binding("IsReadOnly") { Source = this, Converter = negation });
        }

        /// <summary>
        /// A copy count is a whole number from 0 up.
        /// </summary>
        private class CopyCountRule : ValidationRule
        {
            public override ValidationResult Validate(object value, CultureInfo cultureInfo)
            {
                int count;
                if (int.TryParse(value as string, NumberStyles.Integer, cultureInfo, out count) && count >= 0)
                    return ValidationResult.ValidResult;

                return new ValidationResult(false, "A whole number from 0 up");
            }
        }
    }
}
