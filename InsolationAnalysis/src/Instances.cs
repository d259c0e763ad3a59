namespace InsolationAnalysis
{
    public partial class Form_Insolation
    {
        /// <summary>The one panel of the session.</summary>
        public static Form_Insolation GetInstance()
        {
            return Singleton<Form_Insolation>.GetInstance();
        }
    }

    public partial class InsolationAnalysisModel
    {
        /// <summary>The one analysis model of the session.</summary>
        public static InsolationAnalysisModel GetInstance()
        {
            return Singleton<InsolationAnalysisModel>.GetInstance();
        }
    }
}
