/*
 * Builds a string from the local time's year and zero-padded month, day, hour, minute and second,
 * plus a random two-digit suffix.
 */
using System;

public class randomTimeString
{
	public System.String str;

	public randomTimeString()
	{
		System.String year,month,day,hour,minute,second;
		System.Random rand = new System.Random();
		System.DateTime now = System.DateTime.Now;
		year = now.Year.ToString();
		month =  addZero(now.Month.ToString());
		day = addZero(now.Day.ToString());
		
		hour = addZero(now.Hour.ToString());
		minute =  addZero(now.Minute.ToString());
		second = addZero(now.Second.ToString());
		// Next(10,99) returns 10 to 98, so the suffix is always two digits.
		str = year + month + day + hour + minute + second + rand.Next(10,99).ToString();
	}

	System.String addZero(System.String str1)
	{
		// Pads only one-digit values, so 7 becomes 07.
		if(str1.Length==1)
			str1 = "0" +str1;
		return str1;
	}
}
