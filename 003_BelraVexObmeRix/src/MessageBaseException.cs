using System;
using System.Runtime.Serialization;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Исключение, вызванное неправильной структурой MessageBase.
    /// </summary>
    [Serializable]
    public sealed class MessageBaseException : Exception
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        public MessageBaseException(String message) : base(message) { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        /// <param name="inner">Внутреннее исключение.</param>
        public MessageBaseException(String message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="info">Информация о классе.</param>
        /// <param name="context">Контекст, в котором выполняется сериализация или десериализация.</param>
        private MessageBaseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // We do not have anything here, but we must implement this constructor because deserialization process will not work without it. You might want to refer to FxCop CA1032 warning for more details.
        }
    }
}
