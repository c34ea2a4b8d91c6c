using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;
using TubeContracts.Hardware;
using TubeContracts.MVVM;
using TubeContracts.Pattern;

namespace JalbeNix.DigitalIO.UI.ViewModels
{
    /// <summary>
    /// One pin of the IO controller, switched by hand: IsOn drives it high or low through the
    /// registered IO control service.
    /// </summary>
    public class DigitalOutputViewModel : NotifyPropertyChanged
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private readonly Func<IIOControl> m_IOControl;
        private bool m_IsOn;

        public DigitalOutputViewModel(IOPins pin, string name, Func<IIOControl> ioControl)
        {
            Pin = pin;
            Name = name;
            m_IOControl = ioControl;
        }

        public IOPins Pin { get; }

        public string Name { get; }

        /// <summary>
        /// The level last set here (all pins start low); without an IO control service the pin is
        /// not switched and stays as it was.
        /// </summary>
        public bool IsOn
        {
            get { return m_IsOn; }
            set
            {
                if (value == m_IsOn)
                {
                    return;
                }
                IIOControl ioControl = m_IOControl();
                if (ioControl == null)
                {
                    log.Warn("No IO control service: {0} is not switched", Name);
                    return;
                }
                ioControl.SetIO(Pin, value, true);
                m_IsOn = value;
                log.Info("{0} switched {1} by hand", Name, value ? "on" : "off");
                NotifyPropertyChange();
            }
        }
    }

    /// <summary>
    /// The digital IO settings: every pin of the IO controller (IOPins, under its first name) with
    /// a switch. Close asks the hosting window to close.
    /// </summary>
    public class DigitalIOViewModel : NotifyPropertyChanged, IViewModelBase
    {
        public DigitalIOViewModel()
        {
            Outputs = PinNames().Select(p => new DigitalOutputViewModel(p.Key, p.Value, () => IOControl)).ToList();
        }

        public string Title => "Digital IO";

        public event Action CloseRequested = () => { };

        public IList<DigitalOutputViewModel> Outputs { get; }

        /// <summary>
        /// Sets every pin that is on back to off.
        /// </summary>
        public void AllOff()
        {
            foreach (DigitalOutputViewModel output in Outputs)
            {
                output.IsOn = false;
            }
        }

        public void Close()
        {
            CloseRequested();
        }

        private static IIOControl IOControl => ServiceExtensions.Services?[ServiceType.IOControl] as IIOControl;

        /// <summary>
        /// The pins in the order IOPins declares them; a pin with other names too is listed once,
        /// under the first.
        /// </summary>
        private static IEnumerable<KeyValuePair<IOPins, string>> PinNames()
        {
            var seen = new HashSet<IOPins>();
            foreach (FieldInfo field in typeof(IOPins).GetFields(BindingFlags.Public | BindingFlags.Static).OrderBy(f => f.MetadataToken))
            {
                var pin = (IOPins)field.GetValue(null);
                if (seen.Add(pin))
                {
                    yield return new KeyValuePair<IOPins, string>(pin, field.Name);
                }
            }
        }
    }
}
