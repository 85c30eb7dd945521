/*
 * Collects the outcome of one diagnostic step as a list of sub-results, each a success, a skip or
 * an error carrying its exception. The per-kind counts come from filtering the list by type. The
 * attention text gathers the text of every sub-result that is not a success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MelmeLin.DiagInfo.Diagnostics.Interfaces
{
    class ErrorSubResult : SubResult
    {
        public Exception Exception { get; set; }

        /// <summary>
        /// Prefixes the text with three asterisks and appends the full exception text. For IO
        /// exceptions it also writes each Data entry as key and value on its own line.
        /// </summary>
        public override string ToString()
        {
            var result = new StringBuilder();
            result.AppendLine("*** " + this.Text);

            if (Exception != null)
            {
                result.AppendLine(Exception.ToString());

                var e = this.Exception as System.IO.IOException;
                if (e != null)
                {
                    foreach (System.Collections.DictionaryEntry ex in e.Data)
                    {
                        result.AppendLine(string.Format("{0} - {1}", ex.Key, ex.Value));
                    }
                }
            }

            return result.ToString();
        }

        public ErrorSubResult(string text, Exception exception)
            : base(text)
        {
            this.Exception = exception;
        }
    }

    class SuccessSubResult : SubResult
    {
        public SuccessSubResult(string text)
            : base(text)
        {
        }
    }

    class SkipSubResult : SubResult
    {
        public SkipSubResult(string text)
            : base(text)
        {

        }

        public override string ToString()
        {
            // Skips start with three dashes, so they read apart from errors, which start with
            // asterisks.
            return "--- " + this.Text;
        }
    }

    class DiagStepResult
    {
        private readonly List<SubResult> _subResults = new List<SubResult>();

        public DiagStepResult(string name)
        {
            this.Name = name;
        }

        public string Name { get; set; }

        public void AddSubResult(SubResult subResult)
        {
            this._subResults.Add(subResult);
        }

        public int SuccessCount
        {
            get { return this._subResults.OfType<SuccessSubResult>().Count(); }
        }

        public int ErrorCount
        {
            get { return this._subResults.OfType<ErrorSubResult>().Count(); }
        }

        public int SkipCount
        {
            get { return this._subResults.OfType<SkipSubResult>().Count(); }
        }

        public SubResult[] SubResults
        {
            // Returns a copy, so callers can add entries only through AddSubResult.
            get { return this._subResults.ToArray(); }
        }

        public string GetAttentionText()
        {
            if (this.SubResults == null)
            {
                return string.Empty;
            }

            var result = new StringBuilder();

            foreach (var subResult in this.SubResults)
            {
                // Both skips and errors count as needing attention; only the raw Text is used
                // here, without the ToString markers.
                if (!(subResult is SuccessSubResult))
                {
                    result.AppendLine(subResult.Text);
                }
            }

            return result.ToString();
        }
    }
}
