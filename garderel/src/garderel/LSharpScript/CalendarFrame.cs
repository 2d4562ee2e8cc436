/*
 * Shows a zero-based day index as a one-based number padded to three digits.
 */
namespace garderel.LSharpScript
{
    public partial class CalendarFrame
    {
        public void Display(int day)
        {
            var tempDay = day + 1;
            string showday;
                // Padding depends on size. Day 4 becomes 5 and shows as "005", day 41 becomes
                // "042", and day 99 becomes "100". Values of 1000 or more are shown unpadded.
                if (tempDay / 100 > 0)
                        showday = tempDay.ToString();
                    else if(tempDay / 10 >0)
                            showday = "0" + tempDay.ToString();
                            else
                                showday = "00" + tempDay.ToString();
            DayShow.text = showday;
        }
    }
}
