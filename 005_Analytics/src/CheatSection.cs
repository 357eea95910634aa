/*
 * Holds the cheats of one console section: AddCheat ignores a cheat already present and stamps
 * each new one with this section's value, which CheatModule.RemoveCheat later uses to find the
 * section again.
 */
using System;
using System.Collections.Generic;

public class CheatSection {
    private ECheatSection mCheatSection;
    private List<AbstractCheat> mAbstractCheatList;
    
    public CheatSection(ECheatSection aCheatSection) { 
        mCheatSection       = aCheatSection;
        mAbstractCheatList  = new List<AbstractCheat>();
    }

    public void Destroy() {
        // After Destroy, CheatList returns null.
        mAbstractCheatList.Clear();
        mAbstractCheatList = null;
    }

    public List<AbstractCheat> CheatList {
        get { return mAbstractCheatList; }
    }

    public ECheatSection Section {
        get { return mCheatSection; }
    }

    public void AddCheat(AbstractCheat aCheat) {
        if (!mAbstractCheatList.Contains(aCheat)) {
            aCheat.CheatSection = mCheatSection;
            mAbstractCheatList.Add(aCheat);
        }
    }

    public void RemoveCheat(AbstractCheat aCheat) {
        if (mAbstractCheatList.Contains(aCheat)) {
            mAbstractCheatList.Remove(aCheat);
        }
    }
}
