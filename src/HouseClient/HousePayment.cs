/*
 * Holds a rent term as the months paid per period and the months of deposit, serialized with
 * protobuf. It renders that term in the different wordings that different posting sites expect.
 * Every formatter returns the same negotiable wording whenever PayNum is zero or below, whatever
 * the deposit.
 */
using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// 租金支付方式：押几付几。各网站的下拉框写法不同，各有一个 To…String。
    /// </summary>
    [ProtoContract]
    public class HousePayment
    {
        /// <summary>付（每次付几个月）</summary>
        [ProtoMember(1)]
        public int PayNum;

        /// <summary>押（押几个月）</summary>
        [ProtoMember(2)]
        public int DepositNum;

        /// <summary>
        /// Position n holds the numeral for n, from 0 to 10. Upper is the formal form of the same
        /// table.
        /// </summary>
        const string Small = "零一二三四五六七八九十";
        const string Upper = "零壹贰叁肆伍陆柒捌玖拾";

        /// <summary>
        /// Values 0 to 10 map directly. Values 11 to 19 become entry 10 followed by the unit, so 13
        /// gives entry 10 then entry 3. Values of 20 and above fall back to Arabic digits, so 24
        /// gives "24".
        /// </summary>
        static string Num(int n, string digits)
        {
            if (n >= 0 && n <= 10)
                return digits[n].ToString();
            if (n < 20)
                return digits[10].ToString() + digits[n - 10];
            return n.ToString();
        }

        /// <summary>58 同城的写法，如“押一付三”；未填付款月数时为“面议”。</summary>
        public string To58String()
        {
            if (PayNum <= 0)
                return "面议";
            return "押" + Num(DepositNum, Small) + "付" + Num(PayNum, Small);
        }

        /// <summary>大写写法，如“押壹付叁”。</summary>
        public string ToUpperString()
        {
            if (PayNum <= 0)
                return "面议";
            return "押" + Num(DepositNum, Upper) + "付" + Num(PayNum, Upper);
        }

        /// <summary>百姓网的写法，付在前，如“付三押一”。</summary>
        public string ToBaixingString()
        {
            if (PayNum <= 0)
                return "面议";
            return "付" + Num(PayNum, Small) + "押" + Num(DepositNum, Small);
        }

        /// <summary>Privilin 的写法，阿拉伯数字、付在前，如“付3押1”。</summary>
        public string ToPrivilinString()
        {
            if (PayNum <= 0)
                return "面议";
            // Arabic digits with the pay count first, so PayNum 3 and DepositNum 1 give pay 3 then
            // deposit 1.
            return "付" + PayNum + "押" + DepositNum;
        }

        /// <summary>如“押1付3”（导出和文本框用）。</summary>
        public override string ToString()
        {
            if (PayNum <= 0)
                return "面议";
            return "押" + DepositNum + "付" + PayNum;
        }
    }
}
