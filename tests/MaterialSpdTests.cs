/*
 * Checks that MaterialSpd finds a speed whatever the letter case of the name, and throws for
 * unknown materials.
 */
using System;
using UT_Module;
using Xunit;

public class MaterialSpdTests
{
    [Fact]
    public void SpeedIsFoundWhateverTheCase()
    {
        MaterialSpd materials = new MaterialSpd();
        Assert.Equal(5920, materials.getSpeed("sTEEL"));
        Assert.Equal("Material not found", Assert.Throws<Exception>(() => materials.getSpeed("Unobtainium")).Message);
    }
}
