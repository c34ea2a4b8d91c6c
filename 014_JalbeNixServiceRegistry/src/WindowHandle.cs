namespace JalbeNix.ServiceRegistry
{
    /// <summary>
    /// Handle of a view the MVVM service registered; 0 is no view.
    /// </summary>
    public struct WindowHandle
    {
        private readonly int m_Value;

        private WindowHandle(int value)
        {
            m_Value = value;
        }

        public static implicit operator int(WindowHandle handle)
        {
            return handle.m_Value;
        }

        public static implicit operator WindowHandle(int value)
        {
            return new WindowHandle(value);
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }
    }
}
