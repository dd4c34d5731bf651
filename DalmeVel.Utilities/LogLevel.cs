/*
 * Log severities numbered 0 to 8; DEBUG, INFO and ERROR alias Debug, Info and Error.
 */
using System;

namespace DalmeVel.Utilities
{
  public enum LogLevel
  {
    Debug,
    Info,
    Exception,
    WARN,
    Error,
    FATAL,
    Force,
    NetError,
    Quiet,
    DEBUG = Debug,
    INFO = Info,
    ERROR = Error
  }
}
