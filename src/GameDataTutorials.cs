/*
 * Tracks which tutorial sequences are unlocked. Initialise builds a TutorialSequence for each
 * TutorialSequenceDef found under the Resources "Tutorials" folder. A dictionary from sequence ID
 * to an unlocked flag is what gets saved. Load reads that dictionary and copies each stored flag
 * onto the matching sequence; when nothing was stored, it falls back to defaults with every flag
 * set to true. SetTutorialUnlocked changes the sequence and the dictionary together so they stay
 * in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class GameDataSaveTutorials {
    /// <summary>
    /// Holder used only by the obsolete Load overload.
    /// </summary>
    public Dictionary< string, bool > TutorialsDict = null;
}

public class GameDataTutorials {
    private Dictionary< string, bool > m_tutorialsData;
    private List< TutorialSequence > m_tutorialSequences = new List<TutorialSequence>();

    public GameDataTutorials() {
    }

    /// <summary>
    /// Builds the list afresh, so calling this twice duplicates no sequence.
    /// </summary>
    public void Initialise() {
        // If not initialized
        if( m_tutorialSequences == null ) {
            m_tutorialSequences = new List<TutorialSequence>();
        }
        m_tutorialSequences.Clear();

        // The sequence order follows whatever order Resources.LoadAll returns.
        UnityEngine.Object[] tutorialSeqs = Resources.LoadAll("Tutorials", typeof(TutorialSequenceDef));

        foreach( TutorialSequenceDef tutorialDef in tutorialSeqs ) {
            TutorialSequence tuturialSeq = new TutorialSequence( tutorialDef );
            m_tutorialSequences.Add( tuturialSeq );
        }
    }

    /// <summary>
    /// Marks every sequence ID true in the dictionary but does not call SetIsUnlocked on the
    /// sequences, so their own flags stay as constructed. Two sequences sharing an ID would make
    /// Add throw ArgumentException.
    /// </summary>
    public void CreateDefault() {
        if( m_tutorialSequences == null || m_tutorialSequences.Count == 0 ) {
            Initialise();
        }

        m_tutorialsData = new Dictionary<string, bool>();

        for(int i = 0; i < m_tutorialSequences.Count; i++){
            m_tutorialsData.Add( m_tutorialSequences[i].GetID(), true );
        }
    }

    public void Save( SGSaveFile saveFile ) {
        saveFile.Write("GameDataTutorials.Data", m_tutorialsData);
    }

    public void Load( SGSaveFile saveFile ) {
        // Rebuilds the sequences first so that fresh objects exist for the loaded flags to be
        // applied to.
        Initialise();

        m_tutorialsData = saveFile.ReadDictionary("GameDataTutorials.Data", m_tutorialsData);

        Load();
    }

    [Obsolete("This function is no longer used in Save Data Version 2")]
    public void Load( GameDataSaveTutorials saveData ) {
        Initialise();

        m_tutorialsData = saveData.TutorialsDict;

        Load();
    }

    private void Load() {
        if( m_tutorialsData == null ) {
            CreateDefault();
        }
        else {
            // A sequence whose ID is missing from the saved data keeps its constructed flag. Saved
            // IDs with no matching sequence are ignored, though they remain in the dictionary and
            // are saved again.
            for(int i = 0; i < m_tutorialSequences.Count; i++){
                
                for(int j = 0; j < m_tutorialsData.Count; j++){
                    if( m_tutorialsData.ContainsKey( m_tutorialSequences[i].GetID() ) ){
                        m_tutorialSequences[i].SetIsUnlocked( m_tutorialsData[ m_tutorialSequences[i].GetID() ] );
                    }
                    
                }
            
            }
        }
    }

    /// <summary>
    /// The dictionary must already exist, through Load or CreateDefault; on a new object it is null
    /// and the indexer throws.
    /// </summary>
    public void SetTutorialUnlocked( TutorialSequence tutorialSequence, bool isUnlocked ) {
        tutorialSequence.SetIsUnlocked( isUnlocked );

        m_tutorialsData[ tutorialSequence.GetID() ] = isUnlocked;
    }

    /// <summary>
    /// Returns a copy, so changes made by the caller never reach the stored flags.
    /// </summary>
    public Dictionary< string, bool > GetDataDictionary() {
        Dictionary< string, bool > tutorialsDict = new Dictionary<string, bool>();

        foreach( KeyValuePair<string, bool> dataItem in m_tutorialsData ) {
            tutorialsDict.Add( dataItem.Key, dataItem.Value );
        }

        return tutorialsDict;
    }

    // Creates a list of active tutorials, meaning unlocked tutorials and those that are not onceOnly
    public List< TutorialSequence > GetActiveTutorials() {
        List< TutorialSequence > activeTutorials = new List<TutorialSequence>();

        for( int i = 0; i < m_tutorialSequences.Count; i++ ) {
            if( m_tutorialSequences[ i ].IsUnlocked() || !m_tutorialSequences[ i ].IsOnceOnly() ) {
                activeTutorials.Add( m_tutorialSequences[ i ] );
            }
        }

        return activeTutorials;
    }
}
