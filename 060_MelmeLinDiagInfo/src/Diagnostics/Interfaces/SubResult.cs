namespace MelmeLin.DiagInfo.Diagnostics.Interfaces
{
	/// <summary>
	/// Итог одной операции шага диагностики (успех, ошибка или пропуск); в отчет идет ToString()
	/// </summary>
	abstract class SubResult
	{
		protected SubResult(string text)
		{
			this.Text = text;
		}

		/// <summary>
		/// Текст итога
		/// </summary>
		public string Text { get; set; }

		public override string ToString()
		{
			return this.Text;
		}
	}
}
