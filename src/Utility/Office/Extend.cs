using System;

namespace MELLETRA.Utility.Office
{
    /// <summary>
    /// Extension methods that turn a whole number into Chinese numeral text or Roman numeral text.
    /// </summary>
    public static class Extend
    {
        /// <summary>
        /// 整型转中文
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string ToChinese(this int number)
        {
            string DX = string.Empty;

            // Negative numbers start with "-", which falls to the default case and yields "零" as
            // the leading digit.
            string num = number.ToString();

            //个十百千万单位
            switch (num.Substring(0, 1))
            {
                case "1":
                    DX = "一";
                    break;
                case "2":
                    DX = "二";
                    break;
                case "3":
                    DX = "三";
                    break;
                case "4":
                    DX = "四";
                    break;
                case "5":
                    DX = "五";
                    break;
                case "6":
                    DX = "六";
                    break;
                case "7":
                    DX = "七";
                    break;
                case "8":
                    DX = "八";
                    break;
                case "9":
                    DX = "九";
                    break;
                default:
                    DX = "零";
                    break;
            }
            //十进制拆分
            if (num.Length > 1)
            {
                // The unit follows the digit count: 2 gives 十, 3 gives 百, 4 gives 千 and 5 gives 万;
                // a longer number is read as its 万 (from nine digits its 亿) and the rest below.
                switch (num.Length)
                {
                    case 2:
                        // A leading 1 in a two-digit number drops the "一", so 15 becomes "十五"
                        // rather than "一十五".
                        if (num.Substring(0, 1).Equals("1"))
                        {
                            DX = "十";
                        }
                        else
                        {
                            DX += "十";
                        }
                        break;
                    case 3:
                        DX += "百";
                        break;
                    case 4:
                        DX += "千";
                        break;
                    case 5:
                        DX += "万";
                        break;
                    default:
                        // 100000 gives "十万", and a rest below 一千 (一千万) starts with "零".
                        int unit = num.Length < 9 ? 10000 : 100000000;
                        int rest = number % unit;
                        return (number / unit).ToChinese() + (unit == 10000 ? "万" : "亿") + (rest > 0 ? (rest < unit / 10 ? "零" : "") + rest.ToChinese() : "");
                }
                // The remaining digits are converted recursively; a rest shorter than the places
                // below the leading digit starts with "零", so 105 gives "一百零五".
                int num1 = int.Parse(num.Substring(1, num.Length - 1));
                // A zero remainder adds nothing, so 300 gives "三百" and 0 gives "零".
                if (num1 > 0)
                {
                    DX += (num1.ToString().Length < num.Length - 1 ? "零" : "") + num1.ToChinese();
                }
            }

            return DX;
        }

        /// <summary>
        /// 转换为罗马数字
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string ToLouma(this int number)
        {
            // Value and symbol tables are parallel and ordered from largest to smallest for greedy
            // subtraction.
            int[] S = new int[13];
            string[] N = new string[13];
            int i = 0;
            string str = "";

            S[0] = 1000;
            S[1] = 900;
            S[2] = 500;
            S[3] = 400;
            S[4] = 100;
            S[5] = 90;
            S[6] = 50;
            S[7] = 40;
            S[8] = 10;
            S[9] = 9;
            S[10] = 5;
            S[11] = 4;
            S[12] = 1;

            N[0] = "M";
            N[1] = "CM";
            N[2] = "D";
            N[3] = "CD";
            N[4] = "C";
            N[5] = "XC";
            N[6] = "L";
            N[7] = "XL";
            N[8] = "X";
            N[9] = "IX";
            N[10] = "V";
            N[11] = "IV";
            N[12] = "I";

            // Each value is taken as often as it fits before moving on, so 1994 gives M, CM, XC,
            // IV as "MCMXCIV". Zero and negative numbers give an empty string.
            while (number > 0)
            {
                while (number >= S[i])
                {
                    number -= S[i];
                    str += N[i];
                }
                i++;
            }
            return str;
        }
    }
}
