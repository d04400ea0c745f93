uniform mat4 WorldViewProj;
uniform mat4 TextCoordTransform;

attribute vec3 Position0;
attribute vec4 Color0;
attribute vec2 TextureCoordinate0;

varying vec4 color;
varying vec2 texCoord;

void main()
{
    gl_Position = WorldViewProj * vec4(Position0, 1.0);
    color = Color0;
    texCoord = (TextCoordTransform * vec4(TextureCoordinate0, 0.0, 1.0)).xy;
}
