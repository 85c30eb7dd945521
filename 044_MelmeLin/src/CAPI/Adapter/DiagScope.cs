/*
 * Writes timed debug log lines for one named scope: the constructor logs "started" and then starts
 * a stopwatch, each Stage call logs the thread id, category, scope name, elapsed time and a
 * message, and Dispose logs "finished".
 */
using System;
using System.Threading;

namespace MelmeLin.CAPI.Adapter
{
  class DiagScope : IDisposable {
    #region Fields
    
    // Категория отладочных сообщений.
    private string _category;
    // Стадия работы с точки зрения вызывающей функции.
    private string _name;
    // Логгер.
    private log4net.ILog _log;
    // Таймер операции.
    private System.Diagnostics.Stopwatch _timer;
    
    #endregion
    
    #region Constructors and Destructors
    
    public DiagScope(string diagCategory, string scopeName, log4net.ILog logger) {
      _category = diagCategory;
      _name = scopeName;
      _log = logger;
      _timer = new System.Diagnostics.Stopwatch();
      // Logged before the timer starts, so this line always shows zero elapsed time.
      Stage("started");
      _timer.Start();
    }
    
    #endregion
    
    #region Destructor and IDisposable
    public void Dispose() {
      Stage("finished");
    }
    
    #endregion
    
    #region Methods
    public void Stage(string name, params object[] parameters) {
      // With no logger or debug disabled nothing is written. The name is a format string for the
      // parameters, so literal braces in it must be doubled.
      if (_log != null && _log.IsDebugEnabled != false) {
        _log.DebugFormat(
          "{0} {1}.{2} {3}: {4}", Thread.CurrentThread.ManagedThreadId, _category, _name,
          _timer.Elapsed, String.Format(name, parameters));
      }
    }
    
    #endregion
  }
}
