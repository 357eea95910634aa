/*
 * Serializable prefab, head image names and FX pool groups.
 */
using BelmeZa;
using System.Collections.Generic;

[System.Serializable]
public class ToaConfiguration
{
    public RData ToaPrefab;

    public string SmallHeadImage;
    public string BigHeadImage;

    public List<PoolUtil.EPoolGroup> FXPoolGroups;
}
