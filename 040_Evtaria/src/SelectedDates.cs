/*
 * Holds holiday and exception dates as strings, string lists and DateTime lists; it only stores
 * them and does no conversion between the forms.
 */
using System;
using System.Collections.Generic;
using System.Web;

public class SelectedDates
{
    public string Holidays { get; set; }
    public string Exceptions { get; set; }
    public List<string> ListStringHolidays { get; set; }
    public List<string> ListStringExceptions { get; set; }
    public List<DateTime> ListHolidays { get; set; }
    public List<DateTime> ListExceptions { get; set; }
    public SelectedDates()
    {
    }
}
