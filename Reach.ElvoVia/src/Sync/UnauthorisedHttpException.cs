/*
 * Defines an exception that carries either a message (optionally wrapping an inner exception) or
 * an email and password pair.
 */
using System;

namespace Reach.ElvoVia.Sync
{
    public class UnauthorisedHttpException : Exception {

        /// <summary>
        /// Set only by the email and password constructor; the other constructors leave both
        /// properties null.
        /// </summary>
        public string userEmail { get; private set; }
        public string userPassword { get; private set; }

        public UnauthorisedHttpException(string message) : base(message) {}
        public UnauthorisedHttpException(string message, Exception innerException) : base(message, innerException) {}
		/// <summary>
		/// Leaves Message at the base Exception default text, since no message is passed to the
		/// base constructor.
		/// </summary>
		public UnauthorisedHttpException(string email, string password)
		{
			userEmail = email;
			userPassword = password;
		}

		public UnauthorisedHttpException()
		{
		}
	}
}
