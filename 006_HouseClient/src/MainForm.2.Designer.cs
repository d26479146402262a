namespace HouseClient
{
    partial class MainForm
    {
    }
}
