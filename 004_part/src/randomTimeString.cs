using System;

public class randomTimeString
{
	public System.String str;

	public randomTimeString()
	{
		System.String year,month,day,hour,minute,second;
		System.Random rand = new System.Random();
		year = System.DateTime.Now.Year.ToString();
		month =  addZero(System.DateTime.Now.Month.ToString());
		day = addZero(System.DateTime.Now.Day.ToString());
		
		hour = addZero(System.DateTime.Now.Hour.ToString());
		minute =  addZero(System.DateTime.Now.Minute.ToString());
		second = addZero(System.DateTime.Now.Second.ToString());
		// Next excludes its upper bound, so the suffix is 10 to 98; a four-digit year gives 16
		// characters.
		str = year + month + day + hour + minute + second + rand.Next(10,99).ToString();
	}

	System.String addZero(System.String str1)
	{
		// Parts passed here have one or two digits.
		if(str1.Length==1)
			str1 = "0" +str1;
		return str1;
	}
}
