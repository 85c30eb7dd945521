<?xml version="1.0" encoding="utf-8"?>
<!-- Report template of the sync report generators: every value of the serialized report as a row
     of name and value, grouped by the element that holds it. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes" />
  <xsl:template match="/">
    <html>
      <head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /></head>
      <body>
        <table border="1" cellspacing="0" cellpadding="2">
          <xsl:for-each select="//*[not(*) and normalize-space(.) != '']">
            <tr>
              <td><xsl:value-of select="name(..)" /></td>
              <td><xsl:value-of select="name()" /></td>
              <td><xsl:value-of select="." /></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
