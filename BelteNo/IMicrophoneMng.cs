using System.Threading.Tasks;
namespace BelteNo {
    /// <summary>
    /// Interfaccia per la gestione delle funzionalità del microfono
    /// </summary>
    public interface IMicrophoneMng {
        /// <summary>
        /// Funzione per avviare la registrazione audio
        /// </summary>
        void StartRecording();
        /// <summary>
        /// Funzione per fermare la registrazione audio
        /// </summary>
        void StopRecording();
        /// <summary>
        /// Funzione per ascoltare l'audio registrato
        /// </summary>
        /// <returns>Task void</returns>
        Task PlayRecordedAudio();
        /// <summary>
        /// Funzione per cancellare l'audio registrato
        /// </summary>
        void DeleteRecordedAudio();
    }
}
