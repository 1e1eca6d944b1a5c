namespace BelteNo {
    /// <summary> Interfaccia per la gestione dei file PDF </summary>
    public interface IPDFMng {
        /// <summary> Funzione per aprire un file pdf </summary>
        /// <param name="filePath"> Percorso del file </param>
        /// <param name="pdfname"> Nome del file </param>
        void OpenFile(string filePath, string pdfname);
    }
}
