// 被更新的应用程序 Tiger.Merchant.exe 的替身，不是真正的应用程序
using System;

namespace Tiger.Merchant
{
    class Program
    {
        static void Main()
        {
            Console.WriteLine("Tiger.Merchant 替身正在运行");
            Console.ReadLine(); // 等待回车，直到被升级程序结束
        }
    }
}
