uniform mat4 WorldViewProj;
uniform vec4 Parameters[2];
#define DiffuseColor Parameters[1].xyzw

attribute vec3 Position0;
attribute vec2 TextureCoordinate0;
attribute vec2 TextureCoordinate1;

varying vec4 vColor;
varying vec2 vTexCoord;
varying vec2 vTexCoord2;

void main()
{
    gl_Position = WorldViewProj * vec4(Position0, 1.0);
    vColor = DiffuseColor;
    vTexCoord = TextureCoordinate0;
    vTexCoord2 = TextureCoordinate1;
}
