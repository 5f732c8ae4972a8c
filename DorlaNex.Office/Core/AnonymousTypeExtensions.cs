namespace DorlaNex.Core
{
    /// <summary>
    /// 匿名型の拡張メソッド
    /// </summary>
    public static class AnonymousTypeExtensions
    {
        /// <summary>
        /// 匿名型オブジェクトの指定したプロパティの値を取得する
        /// </summary>
        /// <typeparam name="T">値の型</typeparam>
        /// <param name="obj">匿名型オブジェクト</param>
        /// <param name="name">プロパティ名</param>
        /// <returns>プロパティの値</returns>
        public static T GetValueFromAnonymousType<T>(this object obj, string name)
        {
            return (T)obj.GetType().GetProperty(name).GetValue(obj, null);
        }
    }
}
