/*
 * A logger that filters messages by a LogLevel mask and forwards them to an ILogger. When none is
 * given, it falls back to a console writer that colours each level and prints the exception's
 * stack trace. Each constructed Logger becomes the static Instance, replacing the previous one.
 */
namespace Util
{
    using System;
    public class Logger
    {
        private class LogImp : ILogger
        {
            public void Debug(string msg, Exception e)
            {
                this.Println("<D>"+msg, e, ConsoleColor.White);
            }
            public void Info(string msg, Exception e)
            {
                this.Println("<I>"+msg, e, ConsoleColor.White);
            }
            public void Warn(string msg, Exception e)
            {
                this.Println("<W>"+msg, e, ConsoleColor.Yellow);
            }
            public void Error(string msg, Exception e)
            {
                this.Println("<E>"+msg, e, ConsoleColor.Red);
            }
            public void Fatal(string msg, Exception e)
            {
                this.Println("<F>"+msg, e, ConsoleColor.Red);
            }

            /// <summary>
            /// Only the stack trace is printed; the exception's message is not.
            /// </summary>
            private void Println(string msg, Exception e, ConsoleColor color)
            {
                Println(msg, e != null ? e.StackTrace : null, color);
            }

            private void Println(string msg, string stackTrace, ConsoleColor color)
            {
                // The lock keeps one message's colour change and lines together when several
                // threads log through this same writer. The console colour is not reset
                // afterwards.
                lock (this)
                {
                    Console.ForegroundColor = color;
                    Console.WriteLine(msg);
                    if (!string.IsNullOrEmpty(stackTrace))
                    {
                        Console.WriteLine(stackTrace);
                    }
                }
            }
        }

        /// <summary>
        /// Instance is null until some Logger is constructed, so code that calls Logger.Instance
        /// needs one to exist first.
        /// </summary>
        private static Logger instance;
        public static Logger Instance { get { return instance; } }

        ILogger  m_impl;
        LogLevel m_level;

        /// <summary>
        /// The default mask leaves out Debug, so Debug calls are dropped unless a mask that
        /// includes it is passed.
        /// </summary>
        public Logger(ILogger impl, LogLevel level = LogLevel.Info | LogLevel.Warn | LogLevel.Error | LogLevel.Fatal)
        {
            if ((m_impl = impl) == null)
            {
                m_impl = new LogImp();
            }
            m_level = level;

            instance = this;
        }

        /// <summary>
        /// Every bit of logLevel must be enabled. With the default mask, Check(LogLevel.Info |
        /// LogLevel.Debug) is false because Debug is off.
        /// </summary>
        public bool Check(LogLevel logLevel)
        {
            return (m_level & logLevel) == logLevel;
        }

        public void Debug(string msg, Exception e = null)
        {
            if (Check(LogLevel.Debug))
            {
                m_impl.Debug(msg, e);
            }
        }

        public void Info(string msg, Exception e = null)
        {
            if (Check(LogLevel.Info))
            {
                m_impl.Info(msg, e);
            }
        }

        public void Warn(string msg, Exception e = null)
        {
            if (Check(LogLevel.Warn))
            {
                m_impl.Warn(msg, e);
            }
        }

        public void Error(string msg, Exception e = null)
        {
            if (Check(LogLevel.Error))
            {
                m_impl.Error(msg, e);
            }
        }

        public void Fatal(string msg, Exception e = null)
        {
            if (Check(LogLevel.Fatal))
            {
                m_impl.Fatal(msg, e);
            }
        }
    }
}
