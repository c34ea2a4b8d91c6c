using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using JalbeNix.ServiceRegistry;
using NLog;

namespace JalbeNix.TelnetCommandServer
{
    /// <summary>
    /// Telnet-style command server: a client sends one command per line ("name arg1 arg2") and
    /// gets the command's answer back as a line. The program registers the commands; "help" lists
    /// them and "exit" ends the connection. The server is in the registry from its construction
    /// (the start's service setup) until Stop; it listens only after Start.
    /// </summary>
    public class CommandServer : IService
    {
        private static Logger log = LogManager.GetCurrentClassLogger();
        private static readonly Dictionary<string, Func<string[], string>> s_Commands = new Dictionary<string, Func<string[], string>>(StringComparer.OrdinalIgnoreCase);
        private static CommandServer s_Instance;

        private TcpListener m_Listener;
        private Thread m_Thread;

        public ServiceType ServiceType => ServiceType.CommandServer;

        /// <summary>
        /// Port the running server listens on (the one chosen by the system when started with 0);
        /// 0 while it does not listen.
        /// </summary>
        public static int Port => ((IPEndPoint)s_Instance?.m_Listener?.LocalEndpoint)?.Port ?? 0;

        public CommandServer()
        {
            s_Instance = this;
            this.Register();
        }

        /// <summary>
        /// Starts listening on address and port (registering the server if nothing did); a server
        /// already listening keeps running.
        /// </summary>
        public static void Start(IPAddress address, int port)
        {
            var instance = s_Instance ?? new CommandServer();
            if (instance.m_Listener == null)
            {
                instance.m_Listener = new TcpListener(address, port);
                instance.m_Listener.Start();
                instance.m_Thread = new Thread(instance.Accept) { IsBackground = true, Name = "CommandServer" };
                instance.m_Thread.Start();
                log.Info("Command server listens on {0}:{1}", address, Port);
            }
        }

        public static void Stop()
        {
            var instance = s_Instance;
            s_Instance = null;
            if (instance != null)
            {
                instance.Unregister();
                instance.m_Listener?.Stop();
                instance.m_Thread?.Join();
            }
        }

        /// <summary>
        /// Registers the command name; the handler gets the arguments and returns the answer.
        /// </summary>
        public static void Register(string name, Func<string[], string> handler)
        {
            lock (s_Commands)
            {
                s_Commands[name] = handler;
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = m_Listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true, Name = "CommandServer client" }.Start();
            }
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        if (words.Length == 0)
                        {
                            continue;
                        }
                        if (string.Equals(words[0], "exit", StringComparison.OrdinalIgnoreCase))
                        {
                            return;
                        }
                        writer.WriteLine(Execute(words[0], words.Skip(1).ToArray()));
                    }
                }
                catch (IOException e)
                {
                    log.Info(e, "Command server client left.");
                }
            }
        }

        private static string Execute(string name, string[] args)
        {
            Func<string[], string> handler;
            lock (s_Commands)
            {
                if (string.Equals(name, "help", StringComparison.OrdinalIgnoreCase))
                {
                    return string.Join(" ", s_Commands.Keys.OrderBy(k => k).Concat(new[] { "help", "exit" }));
                }
                if (!s_Commands.TryGetValue(name, out handler))
                {
                    return "Unknown command: " + name;
                }
            }
            try
            {
                return handler(args);
            }
            catch (Exception e)
            {
                log.Warn(e, "Command {0} failed.", name);
                return "Error: " + e.Message;
            }
        }
    }
}
