// 製品メーカーの利用登録サーバーのスタンドイン。
// 本物のサーバーはこの環境では利用できないため、このスタンドインは登録状況の照会には
// 常に「未登録」、登録の申請には常に「拒否」を返す。成功する経路や通る登録キーはなく、
// 設定や日付で答えが変わることもない。

namespace RegistrationServer
{
    /// <summary>
    /// 利用登録サーバーへ登録状況を照会し、登録を申請するクライアント。
    /// </summary>
    public class RegistrationServerClient
    {
        /// <summary>
        /// 利用登録サーバーに接続できないことを伝える理由。
        /// </summary>
        private const string ServerUnavailable = "利用登録サーバーに接続できません。";

        /// <summary>
        /// 製品が登録済みかどうかを照会する。
        /// </summary>
        /// <param name="productName">製品名</param>
        /// <returns>登録済みならtrue。このスタンドインでは常にfalse。</returns>
        public bool IsRegistered(string productName)
        {
            return false;
        }

        /// <summary>
        /// 製品の登録を申請する。
        /// </summary>
        /// <param name="productName">製品名</param>
        /// <param name="registrationKey">登録キー</param>
        /// <param name="reason">拒否された理由</param>
        /// <returns>受け付けられたらtrue。このスタンドインでは常にfalse。</returns>
        public bool Register(string productName, string registrationKey, out string reason)
        {
            reason = ServerUnavailable;
            return false;
        }
    }
}
