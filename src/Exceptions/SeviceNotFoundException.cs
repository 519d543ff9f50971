/*
 * Exception type with no message or data of its own; only its type identifies it.
 */
using System;

namespace DalnoVan.Exceptions
{
    internal class SeviceNotFoundException : System.Exception
    {
        public SeviceNotFoundException()
        {
        }
    }
}
