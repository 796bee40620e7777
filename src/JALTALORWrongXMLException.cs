/*
 * Exception type that carries only a message string, which it passes to the base Exception.
 */
using System;

public class JALTALORWrongXMLException : Exception
{

    public JALTALORWrongXMLException(string s) : base(s)
    {
    }
}
