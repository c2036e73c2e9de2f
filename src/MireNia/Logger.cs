using System;

namespace MireNia
{
    /// <summary>
    /// Logger tagged with the type that owns it, so entries can be told apart by their source.
    /// </summary>
    public class Logger
    {
        private readonly Type _source;

        /// <summary>
        /// Creates a logger for the given owner type.
        /// </summary>
        /// <param name="source">type whose entries this logger writes</param>
        public Logger(Type source)
        {
            _source = source;
        }
    }
}
