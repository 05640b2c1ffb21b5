/*
 * Checks in the Notes scene that a number key hides its own note only while that note is under the
 * ray, while the other notes keep moving.
 */
using UnityEngine;
using Xunit;

public class NoteTests : Play
{
    [Fact]
    public void KeysHitTheirNotesUnderTheRayAndTheOthersMoveOn()
    {
        Start("Notes");
        Run("key Alpha1");
        Assert.False(Shown("note 1"));
        Assert.InRange(GameObject.Find("note 2").transform.localPosition.x, 2.9f, 2.99f);
        Run("wait 1.5", "key Alpha3");
        Assert.True(Shown("note 2"));
        Run("key Alpha2");
        Assert.False(Shown("note 2"));
        Assert.True(Shown("note 3"));
    }
}
