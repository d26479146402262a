namespace DiskCommon
{
}
