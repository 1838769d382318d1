// CymeRio.DownloadImage: the states getFileByCache reports.
namespace CymeRio
{
    public static class DownloadImage
    {
        public static class STATE
        {
            public const int SUCCESS = 1;
            public const int FAIL = 2;
            public const int LOADING = 5;
        }
    }
}
