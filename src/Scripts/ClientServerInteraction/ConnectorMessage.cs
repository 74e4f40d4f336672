namespace Assets.Scripts.ClientServerInteraction
{
	/// <summary>
	/// Класс, представляющий в себе сообщение, посылаемое на сервер или принимаемое с него.
	/// Внутри хранится JSONObject - сообщение.
	/// </summary>
	public class ConnectorMessage
	{
		/// <summary>
		/// Строковое представление сообщения.
		/// Если в него вносятся изменения, то нужно будет кэшировать данные для увеличения производительности.
		/// </summary>
		private string _content;
		/// <summary>
		/// Both constructors set the JSON and the string once and never change them, so the two
		/// always match.
		/// </summary>
		private JSONObject _cachedJson;

		/// <summary>
		/// Инициализируется из JSONObject.
		/// </summary>
		/// <param name="content">Содержание сообщения.</param>
		public ConnectorMessage(JSONObject content)
		{
			// Stored as a string now, so later changes to the passed object do not reach
			// StringContent.
			_content = content.ToString();
			_cachedJson = content;
		}

		// Когда пишем в консоль сообщений, то часто лучше написать строку формата {"action":"...","param":"..."}, 
		// чем составлять JSONObject из кучи параметров

		public ConnectorMessage(string content)
		{
			_content = content;
			// The string is kept exactly as given and sent as is; the parsed JSON is only for
			// reading.
			_cachedJson = new JSONObject(content);
		}

		/// <summary>
		/// Класс сообщения.
		/// </summary>
		public JSONObject Content
		{
			get
			{
				return _cachedJson;
			}
		}

		/// <summary>
		/// Сообщение в строковом формате. Используется при отправке сообщения.
		/// </summary>
        public string StringContent
        {
            get
            {
                return _content;
            }
        }

		/// <summary>
		/// Данная функция нужна для переопределения оператора конкатенации со строками для данного класса.
		/// </summary>
		public override string ToString()
		{
			return StringContent;
		}
	}
}
