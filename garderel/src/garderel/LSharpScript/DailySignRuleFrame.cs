using garderel.cfg;
using UnityEngine.UI;
using garderel.tab;

namespace garderel.LSharpScript
{
    public partial class DailySignRuleFrame
    {
      
    }
}
