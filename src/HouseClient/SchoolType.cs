namespace HouseClient
{
    /// <summary>
    /// 学校类型。SchoolManagerHelper.GetSchoolList(int) 直接接收这些值（school.xml 中 slist 的 type）。
    /// </summary>
    public static class SchoolType
    {
        /// <summary>小学</summary>
        public const int PrimarySchool = 1;

        /// <summary>初中</summary>
        public const int JuniorMiddleSchool = 2;
    }
}
