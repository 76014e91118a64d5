// Stand-ins for the modules of other products that the window shows as tabs (YODA, GP, SODA):
// plain tab controls.
using FendatraLib;

namespace YODA
{
    public class UC_Mailing : UC_Mother
    {
    }

    public class UC_Company : UC_Mother
    {
    }
}

namespace GP
{
    public class UC_Compta : UC_Mother
    {
    }
}

namespace SODA
{
    public class UC_SODA : UC_Mother
    {
    }
}
