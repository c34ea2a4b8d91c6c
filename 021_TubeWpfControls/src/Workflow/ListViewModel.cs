using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TubeWpfControls.Workflow
{
    /// <summary>
    /// The key/value pairs a list view shows, e.g. the named groups a parsed input yields; the
    /// view binds to <see cref="Items"/> and follows every change.
    /// </summary>
    public class ListViewModel
    {
        /// <summary>
        /// The pairs in the order they were added.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> Items { get; } = new ObservableCollection<KeyValuePair<string, string>>();

        /// <summary>
        /// Removes every pair.
        /// </summary>
        public void Clear()
        {
            Items.Clear();
        }

        /// <summary>
        /// Adds a pair at the end of the list.
        /// </summary>
        public void AddKeyValue(string key, string value)
        {
            Items.Add(new KeyValuePair<string, string>(key, value));
        }
    }
}
