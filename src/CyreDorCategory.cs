/*
 * Serializable app categories with explicit values 0 to 5, where None is 0.
 */
using System;

[Serializable]
public enum CyreDorCategory
{
    None = 0,

    Books = 1,
    Education = 2,
    Games = 3,
    Music = 4,

    Kids = 5
}
