namespace I2.Loc { }
